/*
 * Fixed-capacity ring buffer: Enqueue writes at emptySpot and Dequeue reads at current, each index
 * wrapping to zero at the array length, while count tracks the stored items.
 */
namespace MeasurePro.Models
{

    class APIQueue<T>
    {
        T[] nodes;
        int current;
        int emptySpot;
        int count;

        public APIQueue(int size)
        {
            nodes = new T[size];
            current = 0;
            emptySpot = 0;
            count = 0;
        }

        public void Enqueue(T value)
        {
            nodes[emptySpot] = value;
            emptySpot += 1;
            count += 1;
            if (emptySpot >= nodes.Length)
                emptySpot = 0;
        }

        public T Dequeue()
        {
            // Keep the slot index before advancing, since advancing may wrap current back to zero.
            int returnValue = current;
            current += 1;
            count -= 1;
            if (current >= nodes.Length)
                current = 0;
            return nodes[returnValue];
        }

        public int Count()
        {
            return count;
        }
    }
}
