namespace MPSMinCon
{
    /// <summary>
    /// Program class reads execution parameters and calls the AkordimiParametrave method.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Starto m = new Starto();

            Rezultati.nrSec = 300; // defult time config
            // args (sec, solve)
            // defult values: sec (300 (5 minuta)), solve (1 (exact))
            int solve = 1;
            // The first argument is the time limit in seconds and the second is the solve method
            // (1 exact, 2 heuristic). Extra arguments are ignored, and a non-numeric one throws
            // FormatException.
            if (args == null || args.Length == 0)
            {
                Rezultati.nrSec = 300;
            }
            else if (args.Length == 1)
            {
                Rezultati.nrSec = System.Convert.ToInt32(args[0]);
            }
            else
            {
                Rezultati.nrSec = System.Convert.ToInt32(args[0]);
                solve = System.Convert.ToInt32(args[1]);
            }
            System.Console.WriteLine("Execution time is set to: " + Rezultati.nrSec + " seconds");
            m.AkordimiParametrave(solve);

        }
    }
}
