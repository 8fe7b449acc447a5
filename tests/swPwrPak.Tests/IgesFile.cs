/*
 * Parses an IGES file's fixed 80-column lines into entity records. It pairs the two directory
 * lines of each entity and gathers that entity's parameter lines by their back pointer, so the
 * export tests can assert on types, attributes and parameters.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace swPwrPak.Tests
{
    /// <summary>The directory entries of an IGES file with the parameter text of each.</summary>
    public class IgesEntity
    {
        public int Sequence, Type, LineFont, Level, Transform, Color, Form;
        public string Status, Parameters;
        public string[] Fields => Parameters.TrimEnd(';').Split(',');
    }

    public static class IgesFile
    {
        public static List<IgesEntity> Read(string path)
        {
            string[] lines = File.ReadAllLines(path);
            // Column 73 holds the section letter, and lines shorter than that are skipped.
            string[] de = lines.Where(l => l.Length >= 73 && l[72] == 'D').ToArray();
            string[] pe = lines.Where(l => l.Length >= 73 && l[72] == 'P').ToArray();
            List<IgesEntity> result = new List<IgesEntity>();
            for (int i = 0; i + 1 < de.Length; i += 2)
            {
                // A blank or unparsable 8-column field reads as 0.
                int F(string l, int field) => int.TryParse(l.Substring(field * 8, 8), out int n) ? n : 0;
                // An entity's sequence number is that of its first directory line (1, 3, 5 …).
                // Parameter lines carry it in columns 65–72, and Transform fields point at it.
                int seq = i + 1;
                result.Add(new IgesEntity
                {
                    Sequence = seq, Type = F(de[i], 0), LineFont = F(de[i], 3), Level = F(de[i], 4), Transform = F(de[i], 6), Status = de[i].Substring(64, 8),
                    Color = F(de[i + 1], 2), Form = F(de[i + 1], 4),
                    Parameters = string.Concat(pe.Where(p => int.Parse(p.Substring(64, 8)) == seq).Select(p => p.Substring(0, 64).Trim())),
                });
            }
            return result;
        }
    }
}
