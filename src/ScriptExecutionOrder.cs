/// <summary>
/// Named orders for the ScriptOrder attribute; a script with a higher order runs its messages
/// later.
/// </summary>
public static class ScriptExecutionOrder
{
    public const int Execution_600 = 600;
}
