using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KactusAppServer;
using KNmRcomnBD;
using Xunit;

namespace KactusFramework.Tests
{
    //Cada prueba levanta el servidor de aplicaciones de prueba en un puerto local libre y usa KNmRcomn como el cliente COM
    public class KNmRcomnTests : IDisposable
    {
        private readonly string direccion;
        private ServiceHost servidor;

        public KNmRcomnTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            direccion = "localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            servidor = AppServer.Abrir(direccion, "Kactus");
        }

        public void Dispose()
        {
            servidor.Close();
        }

        private KNmRcomn Conectar(string usuario, out int resultado, out object dataOut, out string txtError)
        {
            KNmRcomn kactus = new KNmRcomn();
            kactus.Set_Appserver(direccion, "Kactus");
            resultado = kactus.ProgramLogin(new object[] { usuario }, out dataOut, out txtError);
            return kactus;
        }

        [Fact]
        public void ProgramLogin_AceptaElUsuarioYRechazaElVacio()
        {
            Conectar("ana", out int resultado, out object dataOut, out string txtError);
            Assert.Equal(0, resultado);
            Assert.Equal(new object[] { "ana" }, dataOut);

            Conectar("", out resultado, out dataOut, out txtError);
            Assert.Equal(1, resultado);
            Assert.Contains("acceso denegado", txtError);
        }
    }
}
