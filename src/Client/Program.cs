using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

namespace Clien
{
    class Program
    {
        static void Main(string[] args)
        {
            while (true)
            {
                
                var input = Console.ReadLine();
                if(input == "1")
                    Client.Connect(IPAddress.Loopback, 4444);
                else if (input == "2")
                    Client.Disconnect();
                else
                    Client.Send(input);
            }
        }
    }

    class Client
    {
        static Socket client;
        static bool isConnected;
        static Thread receive;

        public static void Connect(IPAddress ip, int port)
        {
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            client.Connect(ip, port);

            Console.WriteLine("Подключено");
            receive = new Thread(new ThreadStart(Receive));
            receive.Start();            
        }

        static void Receive()
        {
            while (true)
            {
                try
                {
                    int size = client.Available;
                    if (size > 0)
                    {
                        byte[] buffer = new byte[client.ReceiveBufferSize];
                        int read = client.Receive(buffer);
                        string mes = Encoding.UTF8.GetString(buffer, 0, read);
                        Console.WriteLine("Сообщение:\n{0}END", mes);
                    }
                }
                catch
                {

                }
            }
        }

        public static void Disconnect()
        {
            receive.Abort();
            client.Shutdown(SocketShutdown.Both);
            client.Disconnect(false);
            Console.WriteLine("Отключен");
        }

        public static void Send(string mes)
        {
            client.Send(Encoding.UTF8.GetBytes(mes + "\n"));
            Console.WriteLine("Отправлено");
        }
    }
}
