// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredTypes: each value is held as is and behaves as its plain type.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private readonly bool value;
        public ObscuredBool(bool value) { this.value = value; }
        public static void SetNewCryptoKey(int newKey) { }
        public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
        public static implicit operator bool(ObscuredBool v) { return v.value; }
        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private readonly int value;
        public ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
        public static implicit operator int(ObscuredInt v) { return v.value; }
        public bool Equals(ObscuredInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private readonly float value;
        public ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
        public static implicit operator float(ObscuredFloat v) { return v.value; }
        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>A class, as callers test it with "as ObscuredString" and against null.</summary>
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private readonly string value;
        public ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string v) { return v == null ? null : new ObscuredString(v); }
        public static implicit operator string(ObscuredString v) { return v == null ? null : v.value; }
        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.value == b.value);
        }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
        public bool Equals(ObscuredString other) { return this == other; }
        public override bool Equals(object obj) { return Equals(obj as ObscuredString); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value; }
    }
}
