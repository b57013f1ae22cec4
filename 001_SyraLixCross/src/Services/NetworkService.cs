/*
 * Reports network connectivity by reading the Connectivity plugin's current IsConnected value
 * afresh on every IsNetworkAvailable call; the constructor and Initialize do nothing.
 */
namespace SyraLix.Cross.Services
{
    using System;
    using Logic.Contracts;
    using Plugin.Connectivity;

    public class NetworkService : INetworkService
    {
        public event EventHandler NetworkAvailabilityChanged;

        public bool IsNetworkAvailable
        {
            get
            {
                return CrossConnectivity.Current.IsConnected;
            }
        }

        public NetworkService()
        {               
        }

        public void Initialize()
        {   
        }
    }
}
