/*
 * Keeps the master's node list and a list of nodes it cannot reach, and locks on the instance for
 * every access. Names are compared without regard to case. Node lookups use string.Compare with
 * ignoreCase, and the fail list stores lower-cased names. ClientList returns a copy so callers can
 * iterate without the lock. GenenateFailListFieldSet renders the fail list in the "|a|b|" form
 * that ServerDAL.InspectAsp searches.
 */
using System;
using System.Collections;
using System.Text;

namespace calderoDistributed
{
    /// <summary>
    /// 主站所知的节点列表，以及联系不上的节点（失败列表，其操作暂不下发）。
    /// </summary>
    public class Server
    {
        private ArrayList clientList = new ArrayList();
        private ArrayList failList = new ArrayList();

        public ArrayList ClientList
        {
            // The copy is taken under the lock, and changes to it do not reach the list. The
            // ClientInfo objects inside it are the same objects.
            get { lock (this) { return new ArrayList(clientList); } }
        }

        /// <summary>
        /// 加入节点；同名的旧记录被替换。
        /// </summary>
        public void AddClient(ClientInfo client)
        {
            lock (this)
            {
                // Removing first keeps one entry per name. Adding "Node1" after "node1" leaves
                // only the new record.
                RemoveByName(client.ClientName);
                clientList.Add(client);
            }
        }

        public void DeleteClient(ClientInfo client)
        {
            lock (this)
            {
                RemoveByName(client.ClientName);
            }
        }

        /// <summary>
        /// Called only with the lock held. It walks backwards so that RemoveAt does not shift the
        /// next unchecked element.
        /// </summary>
        private void RemoveByName(string clientName)
        {
            for (int i = clientList.Count - 1; i >= 0; i--)
            {
                if (string.Compare(((ClientInfo)clientList[i]).ClientName, clientName, true) == 0)
                {
                    clientList.RemoveAt(i);
                }
            }
        }

        public ClientInfo GetClientByClientName(string clientName)
        {
            lock (this)
            {
                foreach (ClientInfo client in clientList)
                {
                    if (string.Compare(client.ClientName, clientName, true) == 0)
                    {
                        return client;
                    }
                }
                return null;
            }
        }

        public void AddToFailList(string clientName)
        {
            lock (this)
            {
                // Lower-casing makes "A" and "a" a single entry. RemoveFromFailList lower-cases
                // the same way.
                if (!failList.Contains(clientName.ToLower()))
                {
                    failList.Add(clientName.ToLower());
                }
            }
        }

        public void RemoveFromFailList(string clientName)
        {
            lock (this)
            {
                failList.Remove(clientName.ToLower());
            }
        }

        /// <summary>
        /// 失败列表的名称，以 | 分隔并以 | 开头和结尾，如 "|a|b|"；空列表为 ""。
        /// </summary>
        public string GenenateFailListFieldSet()
        {
            lock (this)
            {
                if (failList.Count == 0)
                {
                    // An empty string contains no "|name|", so InspectAsp removes no rows.
                    return string.Empty;
                }
                StringBuilder fieldSet = new StringBuilder("|");
                foreach (string clientName in failList)
                {
                    fieldSet.Append(clientName).Append("|");
                }
                return fieldSet.ToString();
            }
        }
    }
}
