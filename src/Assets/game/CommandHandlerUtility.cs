/*
 * Scans every type in every assembly loaded into the current domain and yields those carrying
 * CommandHandlerAttribute directly, not through inheritance.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

namespace Assets.game
{
    public static class CommandHandlerUtility
    {
        public static IEnumerable<Type> ResolveCommandHandlers()
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(asm => asm.GetTypes()).Where(type => type.GetCustomAttributes(typeof(CommandHandlerAttribute), false).Length > 0);
        }
    }
}
