/*
 * Runs one experiment according to the static flag Rezultati.MMLib. Without it, the user is
 * prompted for a folder that holds at least one file, the exact or heuristic solver delegate is
 * chosen by the solve code, a report is prepared and control passes to Filigrani.execute. With it,
 * every file in the pr6 subfolder of Rezultati.str1 is solved in sorted name order, and optimal
 * and feasible outcomes are counted.
 */
using System;
using System.Linq;
using System.IO; // invetigator for the folders

namespace MPSMinCon
{
    /// <summary>
    /// Start class handles the dataset folder browsing, and checks for execution parameters. 
    /// </summary>
    class Starto
    {
        /// <summary>
        /// Holds the dataset path, assigns the solve method to the model, creates a worksheet and displays the execution time limit.
        /// </summary>
        /// <param name="solve"></param>
        public void AkordimiParametrave(int solve)
        {         
            // request if set is given
            if (!Rezultati.MMLib )
            {
               
                #region get file path
                // Keeps asking until a folder with at least one file is accepted.
                while (Rezultati.str == null)
                {
                    try
                    {
                        Console.WriteLine("Enter file folder directory.");
                        string inputString = Console.ReadLine();
                        // A null read means the input stream has ended, so the run stops here.
                        if (inputString == null)
                            return;
                        // GetFiles throws on a missing or invalid path; the catch below turns that
                        // into another prompt.
                        if (Directory.GetFiles(inputString).Count() != 0)
                        {
                            Rezultati.str = inputString;
                        }
                        else
                            Console.WriteLine("Wrong instance folder direcotry.");
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Wrong instance folder direcotry.");
                    }
                }
                inidatePerZgjidhjeUserit m1 = new inidatePerZgjidhjeUserit();
                // A solve code other than 1 or 2 leaves the delegate null.
                Func<StreamReader, int, int> solveType = null;
                switch (solve)
                {
                    case 1:
                        solveType = m1.ZgjidhOptimalitet;
                        break;
                    case 2:
                        solveType = m1.ZgjidhHureistik;
                        break;
                }
                Rezultati.SolveType = solveType;
                Rezultati.timeWS = Rezultati.RaportTeRegjeve(Rezultati.timeWS);
                Console.WriteLine("Eksperiminti do te mbaroj ne: " + Rezultati.nrSec + " sec");
                Filigrani z = new Filigrani();
                z.execute(null);
                #endregion

            }
            if (Rezultati.MMLib)
            {
                if (Directory.Exists(Path.Combine(Rezultati.str1, "pr6")))
                {
                    var files1 = Directory.GetFiles(Path.Combine(Rezultati.str1, "pr6"));
                    // Sorting fixes the processing order, so NrRend numbers the files by name.
                    Array.Sort(files1);
                    foreach (string filen in files1)
                    {
                        using (StreamReader file = new StreamReader(filen))
                        {
                            inidatePerZgjidhjeUserit m1 = new inidatePerZgjidhjeUserit();
                            // A return of 2 counts as optimal; any other value is counted as
                            // feasible.
                            int ret = m1.ZgjidhOptimalitet(file, 0);
                            Rezultati.ShtoNrRend();
                            if (ret == 2)
                            {
                                Console.WriteLine("File number " + Rezultati.NrRend + " searched in " + Rezultati.nrSec + " seconds. Found optimal result");
                                Rezultati.nrOptimal++;
                            }
                            else
                            {
                                Console.WriteLine("File number " + Rezultati.NrRend + " searched in " + Rezultati.nrSec + " seconds. Found feasible result");
                                Rezultati.nrFeasible++;
                            }
                        }
                    }
                }
            }
        }
    }
}
