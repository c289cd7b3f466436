/*
 * First-in, first-out queue built on a singly linked chain of Node<T> cells. EnQueue links a new
 * cell after rear, DeQueue unlinks the cell at head, and length counts the cells in between. An
 * empty queue has head and rear both null, and EnQueue tests rear to decide whether to start a new
 * chain.
 */
using System;
using System.Collections.Generic;
using LormeMex.Applications;

namespace LormeMex.Converter.ConvertTools
{
    public class Queue<T> : IDisposable
    {
        private Node<T> head;
        private int length;
        private Node<T> rear;

        public Queue()
        {
            this.rear = (this.head = null);
            this.length = 0;
        }

        public T DeQueue()
        {
            T data;
            // An empty queue returns default(T), which is null or 0. A stored default value
            // therefore looks the same as emptiness, so check Length first.
            if (this.length <= 0)
            {
                this.rear = (this.head = null);
                data = default(T);
            }
            else
            {
                data = this.head.data;
                this.head = this.head.next;
                this.length--;
                // Taking the last cell also clears rear, so the next EnQueue starts a fresh chain.
                if (this.head == null)
                {
                    this.rear = null;
                }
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
                if (this.head == null)
                {
                    this.head = this.rear.next;
                }
                this.rear.next.data = data;
                this.length++;
                this.rear = this.rear.next;
            }
        }

        public void InitQueue()
        {
            this.rear = (this.head = null);
            this.length = 0;
            // Dropping head and rear leaves the old cells unreachable, and the forced collection
            // reclaims them at once, at the cost of a blocking GC.
            GC.Collect();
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
