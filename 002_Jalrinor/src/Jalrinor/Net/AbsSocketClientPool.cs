/*
 * Spreads outgoing byte messages over a fixed pool of socket clients. Send gives a message to the
 * first idle client, which connects and sends it, or queues it when every client is busy. Each
 * receive on any client takes one queued message and runs it through Send again.
 */
using System.Collections;
using System.Collections.Generic;

namespace jalriNor.Net
{
    using Dev;

    public abstract class AbsSocketClientPool
    {
        protected List<SocketClient> clients;

        protected Queue<byte[]> waitingSends;
        public abstract SocketClient NewClient(string key);
        public abstract int GetPoolCount();

        /// <summary>
        /// GetPoolCount and NewClient are called from this base constructor before any subclass
        /// constructor body has run, so their overrides must not rely on subclass fields. Clients
        /// get the keys "0", "1" and so on.
        /// </summary>
        public AbsSocketClientPool()
        {
            clients = new List<SocketClient>();
            for (int i = 0; i < GetPoolCount(); i++)
            {
                var client = NewClient(i.ToString());
                client.onNetWorkStateChange += OnNetworkStateChange;
                client.postRecv += OnRecv;
                clients.Add(client);
            }

            waitingSends = new Queue<byte[]>();
        }

        public virtual void Send(byte[] bytes)
        {
            var client = GetAvailabelClient();
            if (client != null)
            {
                client.Connect(() =>
                {
                    client.Send(bytes);
                });
            }
            else
            {
                lock (waitingSends) { waitingSends.Enqueue(bytes); }
            }
        }

        protected virtual void OnNetworkStateChange(SocketClient client, NetworkState state)
        {
        }

        protected virtual void OnRecv(SocketClient client)
        {
            byte[] toSend;
            lock (waitingSends) { toSend = waitingSends.Count > 0 ? waitingSends.Dequeue() : null; }
            if (toSend != null) { Send(toSend); }
        }

        /// <summary>
        /// A client counts as idle when it is closed, disconnected, in error or timed out. The
        /// first such client in list order is taken, and null means all are busy.
        /// </summary>
        protected virtual SocketClient GetAvailabelClient()
        {
            for (int i = 0; i < clients.Count; i++)
            {
                var client = clients[i];
                if (client.netWorkState == NetworkState.CLOSED ||
                    client.netWorkState == NetworkState.DISCONNECTED ||
                    client.netWorkState == NetworkState.ERROR ||
                    client.netWorkState == NetworkState.TIMEOUT)
                {
                    return client;
                }
            }
            return null;
        }
    }
}
