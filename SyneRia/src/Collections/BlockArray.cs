/*
 * Stores a fixed number of items in arrays of 1024, filled once from the source at construction.
 * The indexer turns a position into a block number and an offset, and searching, copying and
 * enumeration walk the blocks in order. Members that would change the size throw
 * NotSupportedException, but items can still be replaced through the indexer.
 */
namespace SyneRia.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A fixed-size list kept in blocks, so that a long sequence needs no single large array.
    /// </summary>
    public class BlockArray<T> : IList<T>
    {
        private const int BlockSize = 1024;

        private readonly T[][] blocks;

        public BlockArray(IEnumerable<T> source)
        {
            // A collection gives its count without a second pass; any other sequence is
            // materialized once, so it is enumerated only one time.
            var items = source as ICollection<T> ?? source.ToList();
            this.Count = items.Count;
            // Rounds up: 2500 items give (2500 + 1023) / 1024 = 3 blocks, and zero items give no
            // blocks at all.
            this.blocks = new T[(this.Count + BlockSize - 1) / BlockSize][];
            for (var i = 0; i < this.blocks.Length; i++)
            {
                // Every block is full except the last, which holds the remainder: for 2500 items
                // the sizes are 1024, 1024 and 452.
                this.blocks[i] = new T[Math.Min(BlockSize, this.Count - i * BlockSize)];
            }
            var index = 0;
            foreach (var item in items)
            {
                this[index++] = item;
            }
        }

        public int Count { get; }

        /// <summary>
        /// False because items can be set through the indexer, even though the size is fixed.
        /// </summary>
        public bool IsReadOnly => false;

        public T this[int index]
        {
            get
            {
                this.CheckIndex(index);
                // Position 2049 lies in block 2049 / 1024 = 2, at offset 2049 % 1024 = 1.
                return this.blocks[index / BlockSize][index % BlockSize];
            }
            set
            {
                this.CheckIndex(index);
                this.blocks[index / BlockSize][index % BlockSize] = value;
            }
        }

        public int IndexOf(T item)
        {
            var comparer = EqualityComparer<T>.Default;
            // Linear search in index order that returns the first match, or -1 when there is none.
            for (var i = 0; i < this.Count; i++)
            {
                if (comparer.Equals(this[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        public bool Contains(T item) => this.IndexOf(item) >= 0;

        public void CopyTo(T[] array, int arrayIndex)
        {
            // Copies block by block, so the destination needs room for Count items starting at
            // arrayIndex.
            foreach (var block in this.blocks)
            {
                block.CopyTo(array, arrayIndex);
                arrayIndex += block.Length;
            }
        }

        public IEnumerator<T> GetEnumerator() => this.blocks.SelectMany(b => b).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        public void Add(T item) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        public void Insert(int index, T item) => throw new NotSupportedException();

        public bool Remove(T item) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= this.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
        }
    }
}
