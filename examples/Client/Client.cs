// Hace la parte del cliente COM (Delphi/Midas): Client <host:puerto> <servicio> <usuario>
using System;
using System.Runtime.InteropServices;
using KNmRcomnBD;

namespace KactusClient
{
    public static class Client
    {
        /// <summary>
        /// An array is shown as "{ a, b }" with each element's ToString, one level deep. Anything
        /// else goes through Convert.ToString, which gives "" for null.
        /// </summary>
        private static string Texto(object valor)
        {
            return valor is object[] arreglo ? "{ " + string.Join(", ", arreglo) + " }" : Convert.ToString(valor);
        }

        /// <summary>
        /// The arguments are host:port, service name and user, in that order.
        /// </summary>
        public static void Main(string[] args)
        {
            KNmRcomn kactus = new KNmRcomn();
            try
            {
                kactus.Set_Appserver(args[0], args[1]);
                int resultado = kactus.ProgramLogin(new object[] { args[2] }, out object dataOut, out string txtError);
                Console.WriteLine("ProgramLogin: " + resultado + " " + Texto(dataOut) + " error: " + txtError);
                // A result of 1 ends the run before any other call. The finally block still
                // disposes the client.
                if (resultado == 1)
                    return;

                object ownerData = null;
                // Params and OwnerData are passed by ref and need variables. The call may
                // overwrite either of them.
                object parametros = DBNull.Value;
                kactus.AS_ApplyUpdates("Empleados", new object[] { "1;Ana", "2;Luis" }, 0, out int errores, ref ownerData);
                object filas = kactus.AS_GetRecords("Empleados", -1, out int recsOut, 0, null, ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + Texto(filas) + " RecsOut: " + recsOut);
                Console.WriteLine("AS_GetProviderNames: " + Texto(kactus.AS_GetProviderNames()));

                kactus.EjecutarSQL(new object[] { "SELECT * FROM Empleados" }, out object sqlOut, out string sqlError);
                Console.WriteLine("EjecutarSQL: " + Texto(sqlOut) + " error: " + sqlError);
                Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
            }
            catch (COMException ex)
            {
                Console.WriteLine("COMException: " + ex.Message);
            }
            finally
            {
                // This runs whether the login was refused, a COMException was caught, or another
                // exception is on its way out.
                kactus.Dispose();
            }
        }
    }
}
