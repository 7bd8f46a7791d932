/*
 * Delegates for a Lua hook and a native function; the native function returns how many results it
 * pushed.
 */
using System;

namespace KeraLua
{
    public delegate void LuaHook(LuaState l, IntPtr ar);

    public delegate int LuaNativeFunction(LuaState luaState);
}
