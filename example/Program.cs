// Plays the COM client's part: Example.exe SERVER PORT USER COMPANY STATEMENT
using System;
using KBipaprdBD;

class Program
{
    static void Main(string[] args)
    {
        using (var server = new KBipaprd())
        {
            server.Set_Appserver(args[0], args[1]);
            object login;
            string error;
            // ProgramLogin reports a refusal through its return value, not an exception: 0 means
            // logged in, and any other value stops the program after printing error.
            int result = server.ProgramLogin(new object[] { args[2] }, out login, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result != 0)
                return;
            // AsignaEmpresa goes before EjecutarSQL because the company it sets is session state
            // that the statement then runs under.
            server.AsignaEmpresa(new object[] { args[3] });
            object rows;
            result = server.EjecutarSQL(new object[] { args[4] }, out rows, out error);
            Console.WriteLine("EjecutarSQL: " + result + " " + string.Join(" | ", (object[])rows) + " " + error);
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
        }
    }
}
