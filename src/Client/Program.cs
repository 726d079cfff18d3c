/*
 * Runs a console loop where "1" connects to port 4444 on the loopback address, "2" disconnects,
 * and any other line is sent to the server. The static socket and connection flag are shared
 * between the calling thread and a background thread that prints incoming text. Connect must
 * succeed before Send or Disconnect do anything beyond printing a message.
 */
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
                // ReadLine returns null at end of input, which ends the loop.
                if (input == null)
                    break;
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
        /// <summary>
        /// Volatile so the receive thread sees Disconnect clearing the flag and leaves its loop.
        /// </summary>
        static volatile bool isConnected;
        static Thread receive;

        public static void Connect(IPAddress ip, int port)
        {
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                client.Connect(ip, port);
            }
            catch (SocketException)
            {
                Console.WriteLine("Не удалось подключиться");
                return;
            }
            isConnected = true;

            Console.WriteLine("Подключено");
            receive = new Thread(Receive);
            receive.IsBackground = true;
            receive.Start();            
        }

        static void Receive()
        {
            while (isConnected)
            {
                try
                {
                    // Receive is only called when bytes are already waiting, so the loop does not
                    // block and keeps re-checking the flag.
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
            if (!isConnected)
            {
                Console.WriteLine("Не подключено");
                return;
            }
            isConnected = false;
            // Joining first means the receive thread has stopped reading before the socket is shut
            // down.
            receive.Join();
            client.Shutdown(SocketShutdown.Both);
            client.Disconnect(false);
            Console.WriteLine("Отключен");
        }

        public static void Send(string mes)
        {
            if (!isConnected)
            {
                Console.WriteLine("Не подключено");
                return;
            }
            // A newline is appended to each message before UTF-8 encoding.
            client.Send(Encoding.UTF8.GetBytes(mes + "\n"));
            Console.WriteLine("Отправлено");
        }
    }
}
