// Stand-in for Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): plain storage, no obscuring.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public struct ObscuredInt {
		readonly int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredFloat {
		readonly float value;
		ObscuredFloat(float value) { this.value = value; }
		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat o) { return o.value; }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredBool {
		readonly bool value;
		ObscuredBool(bool value) { this.value = value; }
		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool o) { return o.value; }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredVector2 {
		readonly Vector2 value;
		ObscuredVector2(Vector2 value) { this.value = value; }
		public float x { get { return value.x; } }
		public float y { get { return value.y; } }
		public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
		public override string ToString() { return value.ToString(); }
	}
}
