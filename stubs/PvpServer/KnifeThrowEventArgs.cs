// Stand-in for the PvP protocol's throw message (ToonKnife.Common): one knife throw relayed by the server.
using System;

namespace ToonKnife.Common
{
    public class KnifeThrowEventArgs
    {
        public int knifeIndex;
        public float input;
        /// <summary>Fight clock time of this throw.</summary>
        public TimeSpan timeThrow;
        /// <summary>Fight clock time before which the same player's next throw is not played.</summary>
        public TimeSpan timeNextThrow;
    }
}
