/*
 * Signals that a search found an opponent; it carries no data.
 */
using System;

namespace Assets.game.scenes.pvpSearch
{
    public class OpponentFoundEventArgs : EventArgs
    {
    }
}
