/*
 * Runs PvP matchmaking through the shared server instance and turns the server's opponent-found
 * signal into this search's opponentFound event.
 */
using System;
using UnityEngine;

using Assets.plugins.ClientScsAdapter;
using Assets.game.model.knife;

namespace Assets.game.scenes.pvpSearch.online
{
    class OnlinePvpSearch : IPvpSearch
    {
        private Server m_server;
        private Action m_loginCallback;

        public OnlinePvpSearch()
        {
            m_server = Server.instance;
        }

        public event EventHandler<OpponentFoundEventArgs> opponentFound;

        public void StartSearching(string knife, string level, KnifeMode knifeMode)
        {
            // Without a connection, this connects first and waits for the client to report a user
            // login before subscribing and starting the search. The login callback removes itself
            // first, so it runs once.
            if (!m_server.connected)
            {
                m_server.Connect();
                m_loginCallback = () =>
                {
                    Debug.Log("User loginned");
                    m_server.client.OnUserLogin -= m_loginCallback;
                    m_server.opponentFound += OnServerOpponentFound;
                    m_server.StartOpponentSearch(knife, level, knifeMode);
                };
                m_server.client.OnUserLogin += m_loginCallback;
            }
            else
            {
                m_server.opponentFound += OnServerOpponentFound;
                m_server.StartOpponentSearch(knife, level, knifeMode);
            }
        }

        public void CancelSearching()
        {
            // Both handlers are removed here because a cancel can arrive before or after the
            // login.
            m_server.client.OnUserLogin -= m_loginCallback;
            m_server.opponentFound -= OnServerOpponentFound;
            m_server.CancelOpponentSearch();
        }

        private void OnServerOpponentFound()
        {
            // Unsubscribing on the first result keeps one search from raising opponentFound twice.
            m_server.opponentFound -= OnServerOpponentFound;
            if (opponentFound != null)
                opponentFound(this, new OpponentFoundEventArgs());
        }
    }
}
