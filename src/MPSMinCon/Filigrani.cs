/*
 * Runs a solver over every file in the "Instances" folder under Rezultati.str or, if that folder
 * holds no files, over its "PSP" subfolder; Rezultati.MMLib records which branch ran. For each
 * file it writes a header with the file name to Result.txt, then calls Rezultati.SolveType nrIt
 * times, or once when nrIt is null. Between runs it resets Over, dcTN1, dcTN2 and deltaF, static
 * state kept on Rezultati.
 */
using System.IO;
namespace MPSMinCon
{
    class Filigrani
    {
        public void execute(int? nrIt)
        {
            Rezultati.path = Rezultati.str;
            // Result.txt sits directly in Rezultati.str, so headers for files from either folder
            // go to this one file.
            Rezultati.path = Path.Combine(Rezultati.path, "Result.txt");
            Rezultati.str1 = Path.Combine(Rezultati.str, "Instances");
            // GetFiles throws if the Instances folder does not exist.
            string[] instancat = Directory.GetFiles(Rezultati.str1);
            if (instancat.Length > 0)
            {
                Rezultati.MMLib = false;
                foreach (string s in instancat)
                {
                    string DObemInstanca = s;
                    // CreateText is used only when Result.txt is missing; otherwise headers are
                    // appended, so output from earlier calls is kept.
                    if (!File.Exists(Rezultati.path))
                    {
                        // Create a file to write to. 
                        using (StreamWriter sw = File.CreateText(Rezultati.path))
                        {
                            sw.WriteLine("Instance name: " + Path.GetFileName(s));
                            sw.WriteLine("----------------------------------------------------------------------------------------------");
                        }
                    }
                    else
                    {
                        using (StreamWriter sw = File.AppendText(Rezultati.path))
                        {
                            sw.WriteLine("Instance name: " + Path.GetFileName(s));
                            sw.WriteLine("----------------------------------------------------------------------------------------------");
                        }
                    }
                    // A null nrIt means one run; zero or a negative value means none, though the
                    // header is still written. With nrIt = 3, SolveType gets i = 0, 1, 2.
                    for (int i = 0; i < (nrIt ?? 1); i++)
                    {
                        // The file is reopened on each iteration so every run reads the instance
                        // from its start.
                        using (StreamReader reader = new StreamReader(DObemInstanca))
                            Rezultati.SolveType(reader, i);
                        // Clears what the previous run left so the next one starts fresh; the null
                        // checks cover collections not yet created.
                        Rezultati.Over = false;
                        if (Rezultati.dcTN1 != null) Rezultati.dcTN1.Clear();
                        if (Rezultati.dcTN2 != null) Rezultati.dcTN2.Clear();
                        Rezultati.deltaF = int.MaxValue;
                    }
                }
            }
            else
            {
                // Same per-file loop as above, run over the PSP subfolder instead.
                Rezultati.MMLib = true;
                // str1 keeps pointing at the PSP folder after this call returns.
                Rezultati.str1 = Path.Combine(Rezultati.str1, "PSP");
                instancat = Directory.GetFiles(Rezultati.str1);
                foreach (string s in instancat)
                {
                    string DObemInstanca = s;
                    if (!File.Exists(Rezultati.path))
                    {
                        // Create a file to write to. 
                        using (StreamWriter sw = File.CreateText(Rezultati.path))
                        {
                            sw.WriteLine("Instance name: " + Path.GetFileName(s));
                            sw.WriteLine("----------------------------------------------------------------------------------------------");
                        }
                    }
                    else
                    {
                        using (StreamWriter sw = File.AppendText(Rezultati.path))
                        {
                            sw.WriteLine("Instance name: " + Path.GetFileName(s));
                            sw.WriteLine("----------------------------------------------------------------------------------------------");
                        }
                    }
                    for (int i = 0; i < (nrIt ?? 1); i++)
                    {
                        using (StreamReader reader = new StreamReader(DObemInstanca))
                            Rezultati.SolveType(reader, i);
                        Rezultati.Over = false;
                        if (Rezultati.dcTN1 != null) Rezultati.dcTN1.Clear();
                        if (Rezultati.dcTN2 != null) Rezultati.dcTN2.Clear();
                        Rezultati.deltaF = int.MaxValue;
                    }
                }
            }
        }
    }
}
