/*
 * Component that stores the balance from the latest account state handed to UpdateAccountState.
 */
using engineflats;
using UnityEngine;

public class CompanyStateRepresentation : MonoBehaviour
{
    public long CurrentAccountBalance { get; private set; }

    public CompanyStateRepresentation()
    {
    }

    public void Initialize()
    {
    }

    public void UpdateAccountState(engineflats.AccountState state)
    {
        CurrentAccountBalance = state.Balance;
    }
}
