using System;
using UnityEngine;

namespace Core.DataTypes
{
	/// <summary>
	/// Identifier compared only by hash, so two different strings with the same hash count as
	/// equal.
	/// </summary>
	[Serializable]
	public class Id<T> : IEquatable<Id<T>>, ISerializationCallbackReceiver
	{
		[SerializeField]
		private string id;

		[SerializeField]
		[HideInInspector]
		private int hash;

		public Id(string id)
		{
			this.id = id;
			// The hash is taken from the string here; an Id built from an int keeps only the hash
			// and prints that number.
			this.hash = this.id.GetHashCode();
		}

		public Id(int hash)
		{
			this.hash = hash;
		}

		public int Hash { get { return this.hash; } }

		/// <summary>
		/// Equality ignores the id string entirely and compares hashes only.
		/// </summary>
		public bool Equals(Id<T> other)
		{
			if (ReferenceEquals(null, other)) return false;
			return this.Hash == other.Hash;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			return obj is Id<T> && Equals((Id<T>)obj);
		}

		public override int GetHashCode()
		{
			return this.Hash;
		}

		/// <summary>
		/// Two null references are equal; null never equals a non-null Id.
		/// </summary>
		public static bool operator ==(Id<T> left, Id<T> right)
		{
			if (ReferenceEquals(null, left))
				return ReferenceEquals(null, right);

			return left.Equals(right);
		}

		public static bool operator !=(Id<T> left, Id<T> right)
		{
			if (ReferenceEquals(null, left))
				return !ReferenceEquals(null, right);

			return !left.Equals(right);
		}

		public override string ToString()
		{
			// Ids created from a hash alone have no string, so the hash is shown instead.
			if(string.IsNullOrEmpty(id))
				return string.Format("{0}", hash);

			return string.Format("{0}", id);
		}

		public Id<T> Clone()
		{
			// A hash-only Id has no string to copy from, so its clone is made from the hash.
			return id == null ? new Id<T>(hash) : new Id<T>(id);
		}

		public void OnBeforeSerialize()
		{
			// No need to do anything here
		}

		public void OnAfterDeserialize()
		{
			// In case of using data that was saved in previous version where Hash was not set to HideInInspector.
			// A hash-only Id is saved with an empty string and keeps its stored hash.
			if (!string.IsNullOrEmpty(this.id))
				this.hash = this.id.GetHashCode();
		}
	}
}
