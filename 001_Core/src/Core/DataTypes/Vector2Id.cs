/*
 * Integer 2D coordinate keys: the generic base keeps x and y as serialized fields and caches a
 * hash from a fixed multiply-add formula, while TileId and SquareId add component-wise addition
 * and subtraction that always return new instances. Because only the coordinates are serialized, a
 * deserialized instance recomputes its hash lazily on first use. SquareId also offers a shared
 * Invalid square at the largest int coordinates.
 */
using System;
using UnityEngine;

namespace Core.DataTypes
{
	/// <summary>
	/// Integer grid coordinate compared by x and y and hashed from them; T keeps coordinate kinds
	/// apart.
	/// </summary>
	[Serializable]
	public class Vector2Id<T> : IEquatable<Vector2Id<T>>
	{
		[SerializeField]
		private int X;

		[SerializeField]
		private int Y;

		/// <summary>
		/// Not serialized, so an instance filled in by Unity's deserializer starts with zero here
		/// until Hash computes it.
		/// </summary>
		private int hash;

		public Vector2Id(int x, int y)
		{
			this.X = x;
			this.Y = y;
			this.hash = GenerateHash(x, y);
		}

		public int x
		{
			get { return this.X; }
		}

		public int y
		{
			get { return this.Y; }
		}

		/// <summary>
		/// Zero means not yet computed; if the formula itself yields zero, it is simply recomputed
		/// on each read with the same result.
		/// </summary>
		public int Hash { get { return this.hash == 0 ? (this.hash = GenerateHash(this.x, this.y)) : this.hash; } }

		public bool Equals(Vector2Id<T> other)
		{
			if (ReferenceEquals(null, other)) return false;
			// Coordinates, not hashes, since two different pairs can share a hash.
			return this.X == other.X && this.Y == other.Y;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is Vector2Id<T> && Equals((Vector2Id<T>)obj);
		}

		public override int GetHashCode()
		{
			return this.Hash;
		}

		public static bool operator ==(Vector2Id<T> left, Vector2Id<T> right)
		{
			if (ReferenceEquals(null, left))
				return ReferenceEquals(null, right);

			return left.Equals(right);
		}

		public static bool operator !=(Vector2Id<T> left, Vector2Id<T> right)
		{
			if (ReferenceEquals(null, left))
				return !ReferenceEquals(null, right);

			return !left.Equals(right);
		}

		public static int GenerateHash(int x, int y)
		{
			// The result is 43534553*3433*3433 + x*3433 + y with int wrap-around, since
			// int.GetHashCode returns the value itself; so (1, 0) and (0, 3433) both add 3433 and
			// collide.
			int hash = 43534553;
			hash = hash * 3433 + x.GetHashCode();
			hash = hash * 3433 + y.GetHashCode();
			return hash;
		}

		public override string ToString()
		{
			return string.Format("[{0}, {1}]", x, y);
		}

		public Vector2Id<T> Clone()
		{
			return new Vector2Id<T>(x, y);
		}

		public float SqrDistanceTo(Vector2Id<T> target)
		{
			// Squared distance avoids a square root and is computed in float: from (0, 0) to (3,
			// 4) it gives 9 + 16 = 25.
			return Mathf.Pow(target.x - x, 2) + Mathf.Pow(target.y - y, 2);
		}
	}

	[Serializable]
	public class TileId : Vector2Id<TileId>
	{
		public TileId(int x, int y) : base(x, y)
		{
		}

		/// <summary>
		/// Component-wise sum, e.g. (2, 3) + (1, -1) gives a new TileId (3, 2); the operands are
		/// left unchanged.
		/// </summary>
		public static TileId operator+(TileId left, TileId right)
		{
			return new TileId(left.x + right.x, left.y + right.y);
		}

		public static TileId operator-(TileId left, TileId right)
		{
			return new TileId(left.x - right.x, left.y - right.y);
		}
	}

	[Serializable]
	public class SquareId : Vector2Id<SquareId>
	{
		public SquareId(int x, int y) : base(x, y)
		{
		}

		public static SquareId operator +(SquareId left, SquareId right)
		{
			return new SquareId(left.x + right.x, left.y + right.y);
		}

		public static SquareId operator -(SquareId left, SquareId right)
		{
			return new SquareId(left.x - right.x, left.y - right.y);
		}

		/// <summary>
		/// Equality is by coordinates, so any SquareId at (int.MaxValue, int.MaxValue) equals
		/// Invalid.
		/// </summary>
		private static readonly SquareId invalid = new SquareId(int.MaxValue, int.MaxValue);
		public static SquareId Invalid { get { return SquareId.invalid; } }
	}
}
