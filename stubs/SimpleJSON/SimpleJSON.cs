// Stand-in for the SimpleJSON plugin: a JSON object (JSONClass) with string and number values,
// read and written by key, and printed as JSON text. Reading a missing key gives a placeholder
// that adds the key to its object when a value is set through it (so ret["x"].AsFloat = x works).
// Not done here: parsing JSON text, arrays, booleans, nulls, nested lookups on placeholders and
// the other As* conversions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string aKey]
        {
            get { return null; }
            set { }
        }

        /// <summary>The value as a number: 0 when it is not one.</summary>
        public virtual float AsFloat
        {
            get
            {
                float v;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
            }
            set { }
        }

        internal virtual string Value
        {
            get { return ""; }
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        internal virtual void Write(StringBuilder sb)
        {
            sb.Append("null");
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    /// <summary>A JSON object: keys in the order they were first set.</summary>
    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> m_Items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string aKey]
        {
            get
            {
                int i = IndexOf(aKey);
                return i >= 0 ? m_Items[i].Value : new JSONLazyCreator(this, aKey);
            }
            set
            {
                JSONNode node = value ?? new JSONData(null);
                int i = IndexOf(aKey);
                if (i >= 0)
                    m_Items[i] = new KeyValuePair<string, JSONNode>(aKey, node);
                else
                    m_Items.Add(new KeyValuePair<string, JSONNode>(aKey, node));
            }
        }

        int IndexOf(string key)
        {
            for (int i = 0; i < m_Items.Count; i++)
                if (m_Items[i].Key == key)
                    return i;
            return -1;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, m_Items[i].Key);
                sb.Append(':');
                m_Items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    /// <summary>A string or number value.</summary>
    internal sealed class JSONData : JSONNode
    {
        string m_Value;
        bool m_IsNumber;

        internal JSONData(string value)
        {
            m_Value = value;
        }

        internal JSONData(float value)
        {
            AsFloat = value;
        }

        internal override string Value
        {
            get { return m_Value ?? ""; }
        }

        public override float AsFloat
        {
            get { return base.AsFloat; }
            set
            {
                m_Value = value.ToString("R", CultureInfo.InvariantCulture);
                m_IsNumber = !float.IsNaN(value) && !float.IsInfinity(value);
            }
        }

        internal override void Write(StringBuilder sb)
        {
            if (m_Value == null)
                sb.Append("null");
            else if (m_IsNumber)
                sb.Append(m_Value);
            else
                WriteString(sb, m_Value);
        }
    }

    /// <summary>What a missing key reads as: setting a value through it adds the key to the object.</summary>
    internal sealed class JSONLazyCreator : JSONNode
    {
        readonly JSONClass m_Owner;
        readonly string m_Key;

        internal JSONLazyCreator(JSONClass owner, string key)
        {
            m_Owner = owner;
            m_Key = key;
        }

        public override float AsFloat
        {
            get { return 0f; }
            set { m_Owner[m_Key] = new JSONData(value); }
        }
    }
}
