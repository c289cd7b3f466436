/*
 * Node<T> holds one value and links to its neighbours, and Queue<T> chains these nodes into a
 * first-in first-out queue. The queue tracks the head node, the rear node and a count. EnQueue
 * links a new node after rear, and DeQueue takes the value from head and moves head forward.
 */
namespace LormeMex.Applications
{
    using System;

    public class Node<T>
    {
        public T data;
        public Node<T> next;
        /// <summary>
        /// The queue only sets next links, so this stays null for queued nodes.
        /// </summary>
        public Node<T> prior;

        public Node()
        {
            this.prior = null;
            this.next = null;
            this.data = default(T);
        }
    }

    public class Queue<T> : IDisposable
    {
        private Node<T> head = null;
        private int length = 0;
        private Node<T> rear = null;

        public Queue()
        {
            this.head = (this.rear = null);
            this.length = 0;
        }

        public T DeQueue()
        {
            // On an empty queue this returns default(T) and does not throw, so an enqueued default
            // value looks the same as an empty queue.
            if (this.length <= 0)
            {
                this.rear = (this.head = null);
                return default(T);
            }
            T data = this.head.data;
            this.head = this.head.next;
            this.length--;
            // Clearing rear sends the next EnQueue into its first branch, which also resets head;
            // after EnQueue A, EnQueue B and two DeQueues, length is 0 and rear is null.
            if (this.length == 0)
            {
                this.rear = null;
            }
            return data;
        }

        public void Dispose()
        {
        }

        public void EnQueue(T data)
        {
            if (this.rear == null)
            {
                this.rear = new Node<T>();
                this.head = this.rear;
                this.rear.data = data;
                this.length++;
            }
            else
            {
                this.rear.next = new Node<T>();
                this.rear.next.data = data;
                this.length++;
                this.rear = this.rear.next;
            }
        }

        public int Length
        {
            get
            {
                return this.length;
            }
        }
    }
}
