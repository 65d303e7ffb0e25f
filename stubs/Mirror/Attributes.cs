// Stand-in for Mirror's attributes: markers only, since nothing weaves here; commands and RPCs are plain calls.
using System;

namespace Mirror
{
    /// <summary>A synchronized field; a hook named here is called with (old, new) when the field changes (see NetworkServer).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public bool requiresAuthority = true;
    }

    public class TargetRpcAttribute : Attribute { }
    public class ServerAttribute : Attribute { }
    public class ClientAttribute : Attribute { }
    public class ServerCallbackAttribute : Attribute { }
}
