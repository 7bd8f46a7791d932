namespace GalroLio.LuaScripting
{
	public class LuaScriptEnvironment
	{
		private NLua.Lua _luaEnv;

		private const string ASSEMBLY_IMPORTS = @"
			import 'System'
			import 'UnityEngine'
			import 'Assembly-CSharp'
			import 'GalroLio'
			import 'GalroLio.Console'
			import 'GalroLio.GUI'";

		public LuaScriptEnvironment () {}

		/// <summary>
		/// Must run before any other member is used, since _luaEnv stays null until here.
		/// </summary>
		public void Initialize()
		{
			_luaEnv = new NLua.Lua();
			// Loading the CLR package first makes 'import' available to the import chunks
			// below.
			_luaEnv.LoadCLRPackage();
			// Each import is its own chunk: a namespace that is no assembly fails to load inside import, and
			// a second such failure within one chunk aborts the process (NLua on .NET).
			foreach (string import in ASSEMBLY_IMPORTS.Split('\n'))
			{
				_luaEnv.DoString(import, "chunk");
			}
		}

		public object[] EvaluateString(string inString, string chunkName = "chunk")
		{
			return _luaEnv.DoString(inString, chunkName) is object[] results && results.Length > 0 ? results : null;
		}

		public void AddGlobalVariable(string symbol, object obj)
		{
			_luaEnv[symbol] = obj;
		}

		/// <summary>
		/// Linear scan over all global names; compares by string value.
		/// </summary>
		public bool ContainsGlobalVariable(string symbol)
		{
			foreach (var val in _luaEnv.Globals)
			{
				if (val == symbol)
				{
					return true;
				}
			}
			return false;
		}

		public object this [string fullPath]
		{
			get
			{
				return _luaEnv[fullPath];
			}
			set
			{
				_luaEnv[fullPath] = value;
			}
		}
	}
}
