/*
 * Runs KNmRcomn, the client under test, against a live AppServer host on the loopback interface.
 * xUnit builds a new instance for each test, so each test gets its own host and address. Dispose
 * closes the host afterward. Some tests close and reopen the host on the same address in mid-test
 * to check what a client object does after its session is gone. AppServer keeps its rows in a
 * static dictionary, so rows written earlier in the process are still there after a restart.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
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
            // Port 0 lets the system pick a free port. The listener is stopped only so that
            // AppServer.Abrir can bind that same port.
            libre.Stop();
            servidor = AppServer.Abrir(direccion, "Kactus");
        }

        public void Dispose()
        {
            servidor.Close();
        }

        /// <summary>
        /// The login result is ignored, so Conectar("") still returns an object whose session was
        /// refused. The failure tests need exactly that.
        /// </summary>
        private KNmRcomn Conectar(string usuario)
        {
            KNmRcomn kactus = new KNmRcomn();
            kactus.Set_Appserver(direccion, "Kactus");
            kactus.ProgramLogin(new object[] { usuario }, out object dataOut, out string txtError);
            return kactus;
        }

        [Fact]
        public void ProgramLogin_AceptaElUsuarioYRechazaElVacio()
        {
            KNmRcomn kactus = new KNmRcomn();
            kactus.Set_Appserver(direccion, "Kactus");
            Assert.Equal(0, kactus.ProgramLogin(new object[] { "ana" }, out object dataOut, out string txtError));
            Assert.Equal(new object[] { "ana" }, dataOut);

            Assert.Equal(1, kactus.ProgramLogin(new object[] { "" }, out dataOut, out txtError));
            Assert.Equal("Usuario vacio: acceso denegado", txtError);

            // The restart drops the session this object held. The test expects the next login to
            // return 1.
            servidor.Close();
            servidor = AppServer.Abrir(direccion, "Kactus");
            Assert.Equal(1, kactus.ProgramLogin(new object[] { "ana" }, out dataOut, out txtError));
        }

        [Fact]
        public void AS_EscribeLeeYListaLasFilasDelProveedor()
        {
            KNmRcomn kactus = Conectar("ana");
            object ownerData = null;
            // The test server returns null here, and the client is expected to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("Empleados", new object[] { "1;Ana", "2;Luis" }, 0, out int errores, ref ownerData));
            Assert.Equal(0, errores);

            object parametros = DBNull.Value;
            // A Count of -1 asks for every row. A Count of 1 on the next call keeps only the first
            // one, "1;Ana".
            Assert.Equal(new object[] { "1;Ana", "2;Luis" }, kactus.AS_GetRecords("Empleados", -1, out int recsOut, 0, null, ref parametros, ref ownerData));
            Assert.Equal(2, recsOut);
            parametros = new object[] { "p" };
            Assert.Equal(new object[] { "1;Ana" }, kactus.AS_GetRecords("Empleados", 1, out recsOut, 0, "", ref parametros, ref ownerData));
            Assert.Equal(1, recsOut);
            // The test server leaves Params untouched, yet the test expects it to come back as an
            // empty string.
            Assert.Equal("", parametros);
            Assert.Contains("Empleados", (object[])kactus.AS_GetProviderNames());

            // The test server echoes Data, so DBNull.Value is expected to reach it as a
            // one-element array holding "".
            Assert.Equal(new object[] { "" }, kactus.AS_DataRequest("Empleados", DBNull.Value));
            kactus.AS_Execute("Empleados", "DELETE FROM Empleados", ref parametros, ref ownerData);
            // The test server stores CommandText in OwnerData, and the ref argument carries it
            // back here.
            Assert.Equal("DELETE FROM Empleados", ownerData);
        }

        [Fact]
        public void LlamadasKactus_EntreganLoQueDevuelveElServidor()
        {
            KNmRcomn kactus = Conectar("ana");
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT 1" }, out object dataOut, out string stError));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal(0, kactus.GenericMethod(new object[] { "Metodo", 2 }, out dataOut, out stError));
            Assert.Equal(new object[] { "Metodo", 2 }, dataOut);
            // The test server returns the array length, so DBNull.Value is expected to arrive as
            // an array of length 1.
            Assert.Equal(1, kactus.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);

            // Client and host share one clock, so a one-minute window on each side is enough.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(3, kactus.GenerarRMT(new object[] { "a", "b", "c" }));
            kactus.BuscarPathProgramaArreglo(new object[] { "KNm001" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "KNm001" }, dataOut);
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMExceptionConSuMensaje()
        {
            // The empty user leaves the session not logged in. Every later call then makes the
            // server raise a FaultException, which is expected to surface as a COMException with
            // the same text.
            KNmRcomn kactus = Conectar("");
            COMException error = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.Equal("La sesion debe iniciar con ProgramLogin", error.Message);
        }

        [Fact]
        public void SesionPerdida_ReconectaConElLoginGuardado()
        {
            KNmRcomn kactus = Conectar("ana");
            KNmRcomn rechazado = Conectar("");
            object parametros = DBNull.Value, ownerData = null;
            kactus.AS_GetRecords("Reconexion", -1, out int recsOut, 0, "", ref parametros, ref ownerData);

            // Closing the host drops both sessions.
            servidor.Close();
            servidor = AppServer.Abrir(direccion, "Kactus");

            // The client is expected to reconnect by replaying the stored "ana" login. The result
            // is empty because no rows were ever written to "Reconexion".
            Assert.Equal(new object[0], kactus.AS_GetRecords("Reconexion", -1, out recsOut, 0, "", ref parametros, ref ownerData));
            // Replaying the stored empty user fails, and the refusal text from ProgramLogin is
            // expected to come back as the exception message.
            COMException error = Assert.Throws<COMException>(() => rechazado.AS_GetRecords("Reconexion", -1, out recsOut, 0, "", ref parametros, ref ownerData));
            Assert.Equal("Usuario vacio: acceso denegado", error.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KNmRcomn kactus = Conectar("ana");
            kactus.Dispose();
            // The text of WCF's ObjectDisposedException for a closed channel is expected inside
            // the COMException message.
            COMException error = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
