/*
 * Wraps a Guid together with a 22-character Base64 text form and keeps both in step: each
 * constructor and setter fills the other field through Encode or Decode. Equality and hashing use
 * only the Guid. The implicit conversions let it pass as a string or a Guid, which is how save
 * headers store and rebuild campaign Ids.
 */
using System;

public struct ShortGuid
{
    public static readonly ShortGuid Empty = new ShortGuid(Guid.Empty);

    private Guid _guid;
    private string _value;

    public ShortGuid(string value)
    {
        _value = value;
        _guid = Decode(value);
    }

    public ShortGuid(Guid guid)
    {
        _value = Encode(guid);
        _guid = guid;
    }

    public Guid Guid
    {
        get
        {
            return _guid;
        }
        set
        {
            // Re-encoding is skipped when the value hasn't changed.
            if (value != _guid)
            {
                _guid = value;
                _value = Encode(value);
            }
        }
    }

    public string Value
    {
        get
        {
            return _value;
        }
        set
        {
            if (value != _value)
            {
                _value = value;
                _guid = Decode(value);
            }
        }
    }

    public override string ToString()
    {
        return _value;
    }

    public override bool Equals(object obj)
    {
        if (obj is ShortGuid)
        {
            return _guid.Equals(((ShortGuid)obj)._guid);
        }
        if (obj is Guid)
        {
            return _guid.Equals((Guid)obj);
        }
        if (obj is string)
        {
            // A string goes through the implicit operator and is compared by the Guid it decodes
            // to.
            return _guid.Equals(((ShortGuid)(string)obj)._guid);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return _guid.GetHashCode();
    }

    public static ShortGuid NewGuid()
    {
        return new ShortGuid(Guid.NewGuid());
    }

    public static string Encode(string value)
    {
        Guid guid = new Guid(value);
        return Encode(guid);
    }

    public static string Encode(Guid guid)
    {
        // The 16 Guid bytes give 24 Base64 characters ending in "=="; / and + are swapped for _
        // and -, and Substring keeps the first 22, dropping the padding.
        string encoded = Convert.ToBase64String(guid.ToByteArray());
        encoded = encoded.Replace("/", "_").Replace("+", "-");
        return encoded.Substring(0, 22);
    }

    public static Guid Decode(string value)
    {
        value = value.Replace("_", "/").Replace("-", "+");
        // Restores the two padding characters that Encode dropped; a string that doesn't come to
        // 16 bytes makes FromBase64String or the Guid constructor throw.
        byte[] buffer = Convert.FromBase64String(value + "==");
        return new Guid(buffer);
    }

    public static bool operator ==(ShortGuid x, ShortGuid y)
    {
        // A boxed struct is never null, so this always goes on to compare the Guids.
        if (((object)x) == null)
        {
            return ((object)y) == null;
        }
        return x._guid == y._guid;
    }

    public static bool operator !=(ShortGuid x, ShortGuid y)
    {
        return !(x == y);
    }

    public static implicit operator string(ShortGuid shortGuid)
    {
        return shortGuid._value;
    }

    public static implicit operator Guid(ShortGuid shortGuid)
    {
        return shortGuid._guid;
    }

    public static implicit operator ShortGuid(string shortGuid)
    {
        return new ShortGuid(shortGuid);
    }

    public static implicit operator ShortGuid(Guid guid)
    {
        return new ShortGuid(guid);
    }

}
