/*
 * Holds a Width-by-Height grid sparsely: only assigned cells are stored, in a dictionary keyed by
 * a single long index, and reading an unassigned cell returns default(T).
 */
using System.Collections.Generic;

namespace MeasurePro.CommandManager
{
    public class SparseMatrix<T>
    {
        private Dictionary<long, T> _cells = new Dictionary<long, T>();
        public int Width { get; private set; }
        public int Height { get; private set; }
        public long Size { get; private set; }

        public SparseMatrix(int w, int h)
        {
            Width = w;
            Height = h;
            // Casting before multiplying keeps the product in long, since 100000 × 100000 = 10^10
            // would overflow int.
            Size = (long)w * h;
        }
        public bool IsCellAssigned(int row, int col)
        {
            // The key is row-major; with Width 10, row 2 col 3 maps to 23.
            long ind = (long)row * Width + col;
            if (_cells.ContainsKey(ind))
                return true;
            else
                return false;
        }

        public T this[int row, int col]
        {
            get
            {
                long ind = (long)row * Width + col;
                T val;
                _cells.TryGetValue(ind, out val);
                return val;
            }
            set
            {
                long ind = (long)row * Width + col;
                _cells[ind] = value;
            }
        }
    }
}
