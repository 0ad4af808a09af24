// Stand-in for Easy Save 2's value encoding, shared by ES2Writer and ES2Reader. Primitives, strings
// (with a null mark), enums (as int), engine vectors and colours, arrays, lists and dictionaries
// (count, -1 for null, then items), engine assets by name, ES2Type handlers, and any other type as
// JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

internal static class ES2Codec
{
    public static void Write(ES2Writer w, Type t, object v)
    {
        var bw = w.writer;
        if (t == typeof(int)) bw.Write((int)v);
        else if (t == typeof(float)) bw.Write((float)v);
        else if (t == typeof(bool)) bw.Write((bool)v);
        else if (t == typeof(long)) bw.Write((long)v);
        else if (t == typeof(double)) bw.Write((double)v);
        else if (t == typeof(byte)) bw.Write((byte)v);
        else if (t == typeof(short)) bw.Write((short)v);
        else if (t == typeof(uint)) bw.Write((uint)v);
        else if (t == typeof(ulong)) bw.Write((ulong)v);
        else if (t == typeof(char)) bw.Write((char)v);
        else if (t == typeof(string))
        {
            bw.Write(v != null);
            if (v != null) bw.Write((string)v);
        }
        else if (t.IsEnum) bw.Write(Convert.ToInt32(v));
        else if (t == typeof(Vector2)) { var x = (Vector2)v; bw.Write(x.x); bw.Write(x.y); }
        else if (t == typeof(Vector3)) { var x = (Vector3)v; bw.Write(x.x); bw.Write(x.y); bw.Write(x.z); }
        else if (t == typeof(Quaternion)) { var x = (Quaternion)v; bw.Write(x.x); bw.Write(x.y); bw.Write(x.z); bw.Write(x.w); }
        else if (t == typeof(Color)) { var x = (Color)v; bw.Write(x.r); bw.Write(x.g); bw.Write(x.b); bw.Write(x.a); }
        else if (t.IsArray)
        {
            var a = (Array)v;
            bw.Write(a == null ? -1 : a.Length);
            if (a != null) foreach (object o in a) Write(w, t.GetElementType(), o);
        }
        else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var l = (IList)v;
            bw.Write(l == null ? -1 : l.Count);
            if (l != null) foreach (object o in l) Write(w, t.GetGenericArguments()[0], o);
        }
        else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            var d = (IDictionary)v;
            bw.Write(d == null ? -1 : d.Count);
            if (d != null)
                foreach (DictionaryEntry e in d)
                {
                    Write(w, t.GetGenericArguments()[0], e.Key);
                    Write(w, t.GetGenericArguments()[1], e.Value);
                }
        }
        else if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            var o = v as UnityEngine.Object;
            bw.Write(o != null);
            if (o != null) bw.Write(o.name ?? "");
        }
        else
        {
            ES2Type h = ES2Type.For(t);
            if (h != null)
            {
                bw.Write(v != null);
                if (v != null) h.Write(v, w);
            }
            else
            {
                // A type with no handler is written as JSON here; Easy Save 2 needs a supported
                // type or an ES2Type for it.
                bw.Write(JsonConvert.SerializeObject(v, t, Json));
            }
        }
    }

    private static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

    public static int ReadCount(ES2Reader r) { return r.reader.ReadInt32(); }

    public static object Read(ES2Reader r, Type t)
    {
        var br = r.reader;
        if (t == typeof(int)) return br.ReadInt32();
        if (t == typeof(float)) return br.ReadSingle();
        if (t == typeof(bool)) return br.ReadBoolean();
        if (t == typeof(long)) return br.ReadInt64();
        if (t == typeof(double)) return br.ReadDouble();
        if (t == typeof(byte)) return br.ReadByte();
        if (t == typeof(short)) return br.ReadInt16();
        if (t == typeof(uint)) return br.ReadUInt32();
        if (t == typeof(ulong)) return br.ReadUInt64();
        if (t == typeof(char)) return br.ReadChar();
        if (t == typeof(string)) return br.ReadBoolean() ? br.ReadString() : null;
        if (t.IsEnum) return Enum.ToObject(t, br.ReadInt32());
        if (t == typeof(Vector2)) return new Vector2(br.ReadSingle(), br.ReadSingle());
        if (t == typeof(Vector3)) return new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
        if (t == typeof(Quaternion)) return new Quaternion(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
        if (t == typeof(Color)) return new Color(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
        if (t.IsArray)
        {
            int n = br.ReadInt32();
            if (n < 0) return null;
            Array a = Array.CreateInstance(t.GetElementType(), n);
            for (int i = 0; i < n; i++) a.SetValue(Read(r, t.GetElementType()), i);
            return a;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            int n = br.ReadInt32();
            if (n < 0) return null;
            var l = (IList)Activator.CreateInstance(t);
            for (int i = 0; i < n; i++) l.Add(Read(r, t.GetGenericArguments()[0]));
            return l;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            int n = br.ReadInt32();
            if (n < 0) return null;
            var d = (IDictionary)Activator.CreateInstance(t);
            for (int i = 0; i < n; i++)
            {
                object k = Read(r, t.GetGenericArguments()[0]);
                d[k] = Read(r, t.GetGenericArguments()[1]);
            }
            return d;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(t))
        {
            if (!br.ReadBoolean()) return null;
            string name = br.ReadString();
            // Assets are not stored: a blank placeholder of the type comes back under the saved name.
            var o = (UnityEngine.Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
        ES2Type h = ES2Type.For(t);
        if (h != null) return br.ReadBoolean() ? h.Read(r) : null;
        return JsonConvert.DeserializeObject(br.ReadString(), t, Json);
    }
}
