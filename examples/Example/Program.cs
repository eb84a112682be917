// Does a COM caller's part: mono Example.exe SERVER SERVICE USER PASSWORD
namespace Example {
    using System;
    using KNmPargtBD;


    class Program {
        static void Main(string[] args) {
            // The using block disposes the client even when a call throws.
            using (KNmPargt cliente = new KNmPargt()) {
                cliente.Set_Appserver(args[0], args[1]);
                object dataOut;
                string error;
                int resultado = cliente.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
                Console.WriteLine("ProgramLogin: " + resultado + " " + error);
                // Only a result of 0 counts as a login; any other value leaves the reason in error
                // and skips the date request.
                if (resultado == 0) {
                    Console.WriteLine("BuscarFechaServidor: " + cliente.BuscarFechaServidor());
                }
            }
        }
    }
}
