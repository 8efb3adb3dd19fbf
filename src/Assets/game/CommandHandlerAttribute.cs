using System;
using UnityEngine.Scripting;

namespace Assets.game
{
    /// <summary>
    /// All implementations of ICommandHandler marked with this attribute.
    /// They will be resolved automatically inside application core.
    /// </summary>
    public class CommandHandlerAttribute : PreserveAttribute
    {
        /// <summary>
        /// Deriving from PreserveAttribute keeps Unity code stripping from removing handlers that
        /// are only reached through reflection.
        /// </summary>
        public CommandHandlerAttribute(Type commandType)
        {
            this.commandType = commandType;
        }

        public Type commandType { get; private set; }
    }
}
