/*
 * Gives each test its own temporary folder and captured console output, resets the static
 * Rezultati fields the program writes, and feeds folder paths to Starto on standard input. Helpers
 * either copy a subfolder of examples into that folder or write a two-project instance from
 * hand-built .mm files. After a run, KontrolloOrarin re-reads the instance and the written
 * schedule, asserts release dates, precedence and global capacities, and recomputes the objective
 * so a test can match it against Result.txt. The assembly turns off test parallelization because
 * Rezultati is static and Console is swapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MPSMinCon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MPSMinCon.Tests
{
    /// <summary>
    /// Folders that a run reads and writes, the tiny instances the tests make, and a schedule check.
    /// </summary>
    public abstract class Instancat : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps runs apart. The folder itself is created only when a
        /// helper writes into it.
        /// </summary>
        protected readonly string dosja = Path.Combine(Path.GetTempPath(), "mpsmincon-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter dalja = new StringWriter();

        protected Instancat()
        {
            // Rezultati is static, so values left by an earlier test would carry into the next
            // run. Every test starts from these values.
            Rezultati.str = null;
            Rezultati.str1 = null;
            Rezultati.MMLib = false;
            Rezultati.timeWS = null;
            Rezultati.NrRend = Rezultati.nrOptimal = Rezultati.nrFeasible = 0;
            Rezultati.deltaF = int.MaxValue;
            Rezultati.nrSec = 1;
            // Output goes to dalja, so a test can count the messages the program printed.
            Console.SetOut(dalja);
        }

        public void Dispose() => Directory.Delete(dosja, true);

        // starts the program as Program does, with the folder lines on standard input
        protected void Starto(int solve, params string[] hyrja)
        {
            // Each argument becomes one input line, and the trailing newline ends the last one. A
            // run that asks again for a folder therefore reads the next path.
            Console.SetIn(new StringReader(string.Join("\n", hyrja) + "\n"));
            new Starto().AkordimiParametrave(solve);
        }

        protected void KopjoShembullin(string emri)
        {
            string burimi = AppContext.BaseDirectory;
            // Climbs from the test binary folder toward the root until it reaches a folder that
            // holds examples.
            while (!Directory.Exists(Path.Combine(burimi, "examples")))
                burimi = Path.GetDirectoryName(burimi);
            burimi = Path.Combine(burimi, "examples", emri);
            foreach (string f in Directory.GetFiles(burimi, "*", SearchOption.AllDirectories))
            {
                // Keeps the relative layout. For example, Instances/PSP/pr6 under the copied
                // example lands at Instances/PSP/pr6 under dosja, where PspDhePr6 edits it.
                string cak = Path.Combine(dosja, Path.GetRelativePath(burimi, f));
                Directory.CreateDirectory(Path.GetDirectoryName(cak));
                File.Copy(f, cak);
            }
        }

        // a .mm file in the layout Projekti reads: 2 renewable resources, 1 nonrenewable
        protected static string Mm(bool psp, int pune, string pasardhesit, string modet, string kapacitetet) =>
            (psp ? $"jobs (incl. supersource/sink ): {pune}\n*\n- renewable : 2 R\n- nonrenewable : 1 N\n*\n*\n"
                 : $"*\n*\n*\n*\n*\njobs (incl. supersource/sink ): {pune}\nhorizon : 50\n*\n- renewable : 2 R\n- nonrenewable : 1 N\n*\n*\n*\n*\n1 {pune - 2} 0 0 0 0\n*\n")
            + "PRECEDENCE RELATIONS:\njobnr. #modes #successors successors\n" + pasardhesit
            + "*\nREQUESTS/DURATIONS:\njobnr. mode duration R 1 R 2 N 1\n-\n" + modet + "*\n*\n*\n" + kapacitetet + "\n";

        // two projects that share the global renewable R1 (capacity 2); project A's N1 (capacity 1) lets only one
        // of its two chained jobs take the fast mode, and its mode 3 needs R2 = 5 > 2. Optimum: TPD 3, TMS 5.
        protected void BejInstancenEVogel(string burimet = "2 -1 -1")
        {
            Directory.CreateDirectory(Path.Combine(dosja, "Instances"));
            // In a.mm, jobs 2 and 3 each have mode 1 (duration 1, N1 1) and mode 2 (duration 2, R1
            // 1). Job 2 also has mode 3, which asks for R2 5. Job 4 is the sink.
            File.WriteAllText(Path.Combine(dosja, "a.mm"), Mm(false, 4, "1 1 1 2\n2 3 1 3\n3 2 1 4\n4 1 0\n",
                "1 1 0 0 0 0\n2 1 1 1 0 1\n  2 2 1 0 0\n  3 0 1 5 0\n3 1 1 1 0 1\n  2 2 1 0 0\n4 1 0 0 0 0\n", "9 2 1"));
            File.WriteAllText(Path.Combine(dosja, "b.mm"), Mm(false, 3, "1 1 1 2\n2 1 1 3\n3 1 0\n",
                "1 1 0 0 0 0\n2 1 2 2 2 0\n3 1 0 0 0 0\n", "9 2 1"));
            // The lines are the project count, then a release date, a second number and a file
            // name for each project, then 3 and the capacity line. In the capacity line, -1 makes
            // KontrolloOrarin skip that resource.
            File.WriteAllText(Path.Combine(dosja, "Instances", "T.txt"), "2\n0\n2\na.mm\n1\n2\nb.mm\n3\n" + burimet + "\n");
        }

        /// <summary>
        /// Returns every signed integer in the line, in order, so "  2 2 1 0 0" gives [2,2,1,0,0].
        /// </summary>
        protected static int[] Nr(string rreshti) => Regex.Matches(rreshti, @"-?\d+").Select(m => int.Parse(m.Value)).ToArray();

        // successors per job and (duration, demands...) per (job, mode) of a .mm file
        protected static (Dictionary<int, int[]>, Dictionary<(int, int), int[]>) LexoMm(string file)
        {
            string[] r = File.ReadAllLines(file);
            var pas = new Dictionary<int, int[]>();
            var modet = new Dictionary<(int, int), int[]>();
            // Adding 2 skips the header and the column-name line. Each row holds the job, its mode
            // count, its successor count and then the successors, hence [3..].
            int i = Array.FindIndex(r, l => l.StartsWith("PRECEDENCE")) + 2;
            for (; !r[i].StartsWith("*"); i++)
                pas[Nr(r[i])[0]] = Nr(r[i])[3..];
            // Adding 3 skips the header, the column names and the "-" line.
            i = Array.FindIndex(r, l => l.StartsWith("REQUESTS")) + 3;
            int pune = 0, gjatesia = Nr(r[i]).Length;
            for (; !r[i].StartsWith("*"); i++)
            {
                int[] t = Nr(r[i]);
                // The first row sets the full width. A shorter row has no job number and is
                // another mode of the last job: "2 1 1 1 0 1" then "  2 2 1 0 0" give
                // (2,1)→[1,1,0,1] and (2,2)→[2,1,0,0].
                if (t.Length == gjatesia) { pune = t[0]; t = t[1..]; }
                modet[(pune, t[0])] = t[1..];
            }
            return (pas, modet);
        }

        // checks release dates, precedence and global capacities of a schedule that a run wrote; returns TPD*100000+TMS
        protected int KontrolloOrarin(string instanca, string orari)
        {
            string[] pr = File.ReadAllLines(Path.Combine(dosja, "Instances", instanca));
            int n = int.Parse(pr[0]), tpd = 0, tms = 0;
            // The capacity line comes after the three lines per project.
            int[] kapaciteti = Nr(pr[2 + 3 * n]);
            // Each schedule row holds the project index, the 0-based activity, the 0-based mode
            // and the start.
            int[][] rreshtat = File.ReadAllLines(Path.Combine(dosja, orari)).Select(Nr).ToArray();
            var perdorimi = new Dictionary<(int, int), int>();
            for (int p = 0; p < n; p++)
            {
                var (pas, modet) = LexoMm(Path.Combine(dosja, pr[3 + 3 * p]));
                // Keys are 1-based job numbers, so starts can be looked up by the successor
                // numbers from the .mm file.
                var fillimi = rreshtat.Where(x => x[0] == p).ToDictionary(x => x[1] + 1, x => x[3]);
                Assert.Equal(pas.Count, fillimi.Count);
                foreach (int[] x in rreshtat.Where(x => x[0] == p))
                {
                    int[] modi = modet[(x[1] + 1, x[2] + 1)];
                    Assert.True(x[3] >= int.Parse(pr[1 + 3 * p]));
                    Assert.All(pas[x[1] + 1], s => Assert.True(fillimi[s] >= x[3] + modi[0]));
                    // Demand is added for each time unit in [start, start+duration), but only for
                    // resources whose capacity is not -1. For those, the loop condition stops at
                    // once.
                    for (int r = 0; r < kapaciteti.Length; r++)
                        for (int t = x[3]; t < x[3] + modi[0] && kapaciteti[r] != -1; t++)
                            perdorimi[(r, t)] = perdorimi.GetValueOrDefault((r, t)) + modi[1 + r];
                }
                // The delay is the sink start minus the release date minus the project's second
                // number. These delays are summed into TPD, while TMS is the latest sink start
                // over all projects.
                tpd += fillimi[pas.Count] - int.Parse(pr[1 + 3 * p]) - int.Parse(pr[2 + 3 * p]);
                tms = Math.Max(tms, fillimi[pas.Count]);
            }
            Assert.All(perdorimi, u => Assert.True(u.Value <= kapaciteti[u.Key.Item1]));
            // The factor 100000 keeps TMS in the low digits, so TPD 3 and TMS 5 give 300005.
            return tpd * 100000 + tms;
        }

        protected string[] Rezultatet() => File.ReadAllLines(Path.Combine(dosja, "Result.txt")).Select(l => l.Trim()).ToArray();
    }
}
