// Stand-in for Easy Save 2's type handlers (ES2Type, ES2_float): a class that writes and reads one
// type itself. Subclasses anywhere in the loaded assemblies are found when that type is first saved.
using System;
using System.Collections.Generic;

public abstract class ES2Type
{
    public Type type;
    public byte key;

    protected ES2Type(Type type) { this.type = type; }

    public abstract void Write(object data, ES2Writer writer);
    public abstract object Read(ES2Reader reader);

    private static Dictionary<Type, ES2Type> handlers;

    public static ES2Type For(Type t)
    {
        if (handlers == null)
        {
            var found = new Dictionary<Type, ES2Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type ht in types)
                {
                    if (ht == null || ht.IsAbstract || !typeof(ES2Type).IsAssignableFrom(ht) || ht.GetConstructor(Type.EmptyTypes) == null) continue;
                    var h = (ES2Type)Activator.CreateInstance(ht);
                    if (!found.ContainsKey(h.type)) found[h.type] = h;
                }
            }
            handlers = found;
        }
        ES2Type r;
        return handlers.TryGetValue(t, out r) ? r : null;
    }
}

public sealed class ES2_float : ES2Type
{
    public ES2_float() : base(typeof(float)) { key = 4; }
    public override void Write(object data, ES2Writer writer) { writer.writer.Write((float)data); }
    public override object Read(ES2Reader reader) { return reader.reader.ReadSingle(); }
}
