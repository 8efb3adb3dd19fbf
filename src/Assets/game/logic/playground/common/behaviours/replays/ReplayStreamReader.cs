/*
 * Parses replay bytes in ReplayStreamWriter's layout: a one-byte version header checked on the
 * first Read, then fixed 9-byte records read one per call. A version mismatch, a truncated record
 * or an unknown type throws InvalidDataException rather than returning partial data.
 */
using System;
using System.IO;

namespace Assets.game.logic.playground.common.behaviours.replays
{
    public class ReplayStreamReader
    {
        /// <summary>
        /// One type byte plus two 4-byte floats, one for time and one for value.
        /// </summary>
        private const int RecordSize = 9;

        private readonly BinaryReader m_reader;
        private readonly long m_length;
        private bool m_headerRead;

        public ReplayStreamReader(byte[] data)
        {
            m_reader = new BinaryReader(new MemoryStream(data));
            m_length = data.Length;
        }

        /// <summary>Reads the next record; false at the end of the stream. A broken stream throws InvalidDataException.</summary>
        public bool Read(out ReplayRecord record)
        {
            record = new ReplayRecord();
            var stream = m_reader.BaseStream;
            if (!m_headerRead)
            {
                if (m_length < 1 || m_reader.ReadByte() != ReplayStreamWriter.Version)
                    throw new InvalidDataException("unknown replay version");
                m_headerRead = true;
            }

            // Ending exactly on a record boundary is the normal end, while 1 to 8 stray bytes
            // throw as a truncated record.
            if (stream.Position == m_length)
                return false;
            if (m_length - stream.Position < RecordSize)
                throw new InvalidDataException(string.Format("truncated record at {0}", stream.Position));

            record.type = (ReplayRecordType)m_reader.ReadByte();
            if (!Enum.IsDefined(typeof(ReplayRecordType), record.type))
                throw new InvalidDataException(string.Format("unknown record type {0} at {1}", (byte)record.type, stream.Position - 1));
            record.time = m_reader.ReadSingle();
            record.value = m_reader.ReadSingle();
            return true;
        }
    }
}
