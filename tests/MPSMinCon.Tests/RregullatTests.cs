using System.IO;
using System.Linq;
using MPSMinCon;
using Xunit;

namespace MPSMinCon.Tests
{
    /// <summary>
    /// Rules of the instance reader that both solve methods rest on.
    /// </summary>
    public class RregullatTests : Instancat
    {
        // a local resource is given as -1 or as 0
        [Theory]
        [InlineData("2 -1 -1")]
        [InlineData("2 0 0")]
        public void ProblemiHeqModinPaKapacitetDheShenjonBurimetGlobale(string burimet)
        {
            BejInstancenEVogel(burimet);
            // Problemi is built without Starto, so the folder that Starto would store is set by
            // hand.
            Rezultati.str = dosja;
            Problemi problemi;
            using (StreamReader file = new StreamReader(Path.Combine(dosja, "Instances", "T.txt")))
                problemi = new Problemi(file);

            // A's job 2 (activity 1) read 3 modes; mode 3 needs R2 = 5 of a local 2
            Assert.Equal(2, problemi.precedenceRelationsPrSuc[1][1]);
            // Only modes 1 and 2 remain for that job, because mode 3 exceeds the local R2
            // capacity.
            Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 2).Select(k => problemi.DicT[1][k, 0]));
            Assert.Equal(9, problemi.aModRes.GetLength(0));
            // R1 is global for both projects, R2 and N1 stay local
            Assert.Equal(new[] { -1, 2, 1, -1, 2, 1 }, problemi.localResources.Cast<int>());
            Assert.Equal(2, problemi.globalResources[0]);
            // release dates, and B's first and last activity after A's four
            Assert.Equal((0, 1), (problemi.projectInfoPr[0, 2], problemi.projectInfoPr[1, 2]));
            Assert.Equal((4, 6), (Rezultati.fillFundProjekteve[1, 0], Rezultati.fillFundProjekteve[1, 1]));
        }
    }
}
