/*
 * Holds the game client that the tool is attached to, or null while none is.
 */
namespace AT_Tool.Core
{
    public static class ClientSingleton
    {
        private static volatile Client _client;

        public static Client GetClient() => _client;

        public static void SetClient(Client client) => _client = client;
    }
}
