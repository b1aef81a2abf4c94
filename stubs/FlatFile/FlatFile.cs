// Stand-in for FlatFile.Delimited: reads a delimited (CSV) file into objects whose properties carry [DelimitedField] attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using FlatFile.Delimited.Attributes;

namespace FlatFile.Delimited.Attributes
{
    /// <summary>Layout of the whole file.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DelimitedFileAttribute : Attribute
    {
        public string Delimiter { get; set; } = ",";
        public bool HasHeader { get; set; }
    }

    /// <summary>Position of a property's column; fields are read in the order of their indexes.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DelimitedFieldAttribute : Attribute
    {
        public DelimitedFieldAttribute(int index) => Index = index;

        public int Index { get; }

        /// <summary>Cell text that stands for null.</summary>
        public string NullValue { get; set; }
    }
}

namespace FlatFile.Delimited.Implementation
{
    public class DelimitedFileEngineFactory
    {
        public DelimitedFileEngine GetEngine<TEntity>() where TEntity : class, new()
            => new DelimitedFileEngine(typeof(TEntity));
    }

    public class DelimitedFileEngine
    {
        private readonly DelimitedFileAttribute layout;
        private readonly (PropertyInfo Property, DelimitedFieldAttribute Field)[] fields;

        internal DelimitedFileEngine(Type entityType)
        {
            layout = entityType.GetCustomAttribute<DelimitedFileAttribute>() ?? new DelimitedFileAttribute();
            fields = entityType.GetProperties()
                .Select(p => (Property: p, Field: p.GetCustomAttribute<DelimitedFieldAttribute>()))
                .Where(m => m.Field != null)
                .OrderBy(m => m.Field.Index)
                .ToArray();
        }

        /// <summary>
        /// Reads every record of the stream. A row shorter than the layout leaves the missing fields
        /// at their defaults; blank lines are skipped.
        /// </summary>
        public IEnumerable<TEntity> Read<TEntity>(Stream stream) where TEntity : class, new()
        {
            using var reader = new StreamReader(stream);

            var isHeader = layout.HasHeader;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.Length == 0)
                {
                    continue;
                }

                if (isHeader)
                {
                    isHeader = false;
                    continue;
                }

                var row = Split(line, reader);
                var entity = new TEntity();
                for (var i = 0; i < fields.Length && i < row.Length; i++)
                {
                    var (property, field) = fields[i];
                    var text = row[i];
                    if (text == null || (field.NullValue != null && text == field.NullValue))
                    {
                        continue;
                    }

                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (type != typeof(string) && string.IsNullOrWhiteSpace(text))
                    {
                        continue;
                    }

                    property.SetValue(entity, type == typeof(string) ? text : Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture));
                }

                yield return entity;
            }
        }

        /// <summary>
        /// Splits one record at the delimiter. A quoted field may hold delimiters, doubled quotes
        /// and line breaks; a line break inside quotes continues the record on the next line.
        /// </summary>
        private string[] Split(string line, TextReader reader)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            var quoted = false;
            for (var i = 0; ; i++)
            {
                if (i == line.Length)
                {
                    if (!quoted || (line = reader.ReadLine()) == null)
                    {
                        break;
                    }

                    cell.Append('\n');
                    i = -1;
                    continue;
                }

                var c = line[i];
                if (quoted)
                {
                    if (c != '"')
                        cell.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"')
                        cell.Append(line[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (string.CompareOrdinal(line, i, layout.Delimiter, 0, layout.Delimiter.Length) == 0)
                {
                    cells.Add(cell.ToString());
                    cell.Clear();
                    i += layout.Delimiter.Length - 1;
                }
                else
                {
                    cell.Append(c);
                }
            }

            cells.Add(cell.ToString());
            return cells.ToArray();
        }
    }
}
