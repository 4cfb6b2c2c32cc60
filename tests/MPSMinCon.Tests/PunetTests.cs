/*
 * Runs the program end to end through Starto, on copied examples and on the hand-built two-project
 * instance, with solve 1 and 2. It then checks the written schedules, the lines of Result.txt,
 * TimeWS.txt and the counters in Rezultati.
 */
using System.IO;
using System.Linq;
using MPSMinCon;
using Xunit;

namespace MPSMinCon.Tests
{
    /// <summary>
    /// Runs started through Starto.AkordimiParametrave as Program starts them.
    /// </summary>
    public class PunetTests : Instancat
    {
        [Fact]
        public void HeuristikaNeMista()
        {
            KopjoShembullin("mista");
            Starto(2, dosja);

            foreach (string instanca in new[] { "A-1", "A-2" })
            {
                // The objective recomputed from the written schedule must equal one of the lines
                // the run wrote.
                int objektivi = KontrolloOrarin(instanca + ".txt", instanca + "_1_SolutionFile.txt");
                Assert.Contains(objektivi.ToString(), Rezultatet());
            }
        }

        [Fact]
        public void OptimaliNeMista()
        {
            BejInstancenEVogel();
            Starto(1, dosja);

            // 300005 stands for TPD 3 and TMS 5, the optimum noted for BejInstancenEVogel.
            Assert.Equal(300005, KontrolloOrarin("T.txt", "T_1_SolutionFile.txt"));
            Assert.Equal("300005", Rezultatet().Last());
            Assert.Contains("optimal", File.ReadAllLines(Path.Combine(dosja, "TimeWS.txt")).Last());
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void PspDhePr6(int solve)
        {
            KopjoShembullin("psp");
            File.Delete(Path.Combine(dosja, "Instances", "PSP", "pr6", "J30_3.mm"));
            // jobs 2 and 3 in parallel: N1 lets only one take mode 1, R1 (3) holds job 2's mode 2 beside job 3: makespan 3
            File.WriteAllText(Path.Combine(dosja, "Instances", "PSP", "pr6", "V.mm"), Mm(true, 4, "1 1 2 2 3\n2 2 1 4\n3 1 1 4\n4 1 0\n",
                "1 1 0 0 0 0\n2 1 2 2 0 1\n  2 3 1 0 0\n3 1 2 2 0 1\n4 1 0 0 0 0\n", "3 3 1"));
            // Overrides the value 1 that the constructor set.
            Rezultati.nrSec = 2;
            Starto(solve, dosja);

            Assert.True(Rezultati.MMLib);
            foreach (string instanca in new[] { "J30_1", "J30_2" })
            {
                var (pas, modet) = LexoMm(Path.Combine(dosja, "Instances", "PSP", instanca + ".mm"));
                // Rows of a single project are keyed by job number. x[1] is the start and x[2] the
                // mode, looked up as LexoMm keys it.
                var orari = File.ReadAllLines(Path.Combine(dosja, instanca + "_1_SolutionFile.txt")).Select(Nr).ToDictionary(x => x[0]);
                Assert.Equal(pas.Count, orari.Count);
                foreach (var (pune, x) in orari)
                    Assert.All(pas[pune], s => Assert.True(orari[s][1] >= x[1] + modet[(pune, x[2])][0]));
                // The expected line is m*100001, with m the sink start, so both parts hold m; a
                // makespan of 3 gives 300003.
                Assert.Contains((orari[pas.Count][1] * 100001).ToString(), Rezultatet());
            }
            Assert.Equal((1, 1, 0), (Rezultati.NrRend, Rezultati.nrOptimal, Rezultati.nrFeasible));
            // V's makespan 3 appears in both parts, giving 300003.
            Assert.Equal("300003", Rezultatet().Last());
            Assert.True(File.Exists(Path.Combine(dosja, "V_1_SolutionFile.txt")));
        }

        [Fact]
        public void DosjaEGabuarPyetetPerseri()
        {
            BejInstancenEVogel();
            Directory.CreateDirectory(Path.Combine(dosja, "bosh"));
            // Three answers are given in turn: a missing folder, an empty one, then dosja.
            Starto(1, Path.Combine(dosja, "nuk-ekziston"), Path.Combine(dosja, "bosh"), dosja);

            // Split yields one more piece than there are matches, so 2 means the message was
            // printed once for each rejected folder.
            Assert.Equal(2, dalja.ToString().Split("Wrong instance folder direcotry.").Length - 1);
            // Only the third path, the one accepted, is kept.
            Assert.Equal(dosja, Rezultati.str);
            Assert.Equal("300005", Rezultatet().Last());
        }
    }
}
