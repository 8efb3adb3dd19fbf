/*
 * Builds a replay in memory in the reader's layout: the version byte is written at construction,
 * then one 9-byte record per Write. The data property returns a copy of everything written so far.
 */
using System.IO;

namespace Assets.game.logic.playground.common.behaviours.replays
{
    public class ReplayStreamWriter
    {
        public const byte Version = 1;

        private readonly MemoryStream m_stream = new MemoryStream();
        private readonly BinaryWriter m_writer;

        public ReplayStreamWriter()
        {
            m_writer = new BinaryWriter(m_stream);
            m_writer.Write(Version);
        }

        public byte[] data
        {
            get
            {
                // Flushing first makes sure nothing still buffered in the writer is missing from
                // the array.
                m_writer.Flush();
                return m_stream.ToArray();
            }
        }

        public void Write(ReplayRecordType type, float time, float value)
        {
            m_writer.Write((byte)type);
            m_writer.Write(time);
            m_writer.Write(value);
        }
    }
}
