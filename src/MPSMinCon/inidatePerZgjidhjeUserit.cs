/*
 * Solves one scheduling instance read from a file in one of two ways and returns a status code.
 * Either way, it appends a row to a timing sheet with the run name, Rezultati.deltaF, a status
 * word and the elapsed seconds. The heuristic path passes the file path and run name to
 * SearchMethod and reports 1. The exact path builds a CP-SAT model from Problemi and from static
 * data in Rezultati: the activity-to-project map, each project's first and last activity, and the
 * time limit. It then solves the model, copies the chosen modes and start times back into
 * Rezultati, and writes result files.
 */
using System;
using System.Diagnostics;
using System.IO;
using Google.OrTools.Sat;

namespace MPSMinCon
{
    /// <summary>
    /// The solve methods the user chooses: 1 exact (CP-SAT), 2 heuristic (iterated local search).
    /// Each returns 2 for a proved optimum, 1 for a feasible result and 0 when no schedule was found.
    /// </summary>
    class inidatePerZgjidhjeUserit
    {
        public int ZgjidhHureistik(StreamReader file, int i)
        {
            Stopwatch koha = Stopwatch.StartNew();
            // The cast needs a StreamReader built over a FileStream, otherwise it throws
            // InvalidCastException.
            string instanca = ((FileStream)file.BaseStream).Name;
            // The run index i is zero-based, so run i=0 of instance "x.mm" is named "x_1".
            string emri = Path.GetFileNameWithoutExtension(instanca) + "_" + (i + 1);
            new SearchMethod().GjejZgjidhje(instanca, emri);
            // Status 1 is logged whatever the search found, with whatever value Rezultati.deltaF
            // holds at this point.
            ShkruajNeWS(emri, 1, koha);
            return 1;
        }

        public int ZgjidhOptimalitet(StreamReader file, int i)
        {
            Stopwatch koha = Stopwatch.StartNew();
            string emri = Path.GetFileNameWithoutExtension(((FileStream)file.BaseStream).Name) + "_" + (i + 1);
            Problemi problemiObj = new Problemi(file);
            int nrAct = problemiObj.noActivitiesTotal;
            int nrProj = problemiObj.noProjects;
            CpModel model = new CpModel();

            // horizonti: data me e vonshme e fillimit plus kohezgjatjet me te gjata
            int horizonti = 0;
            // The horizon is the largest value in project column 2 plus each activity's longest
            // mode duration. For example, values 0 and 5 and activities with durations {3,7} and
            // {4} give 5+7+4=16.
            for (int p = 0; p < nrProj; p++)
                horizonti = Math.Max(horizonti, problemiObj.projectInfoPr[p, 2]);
            for (int a = 0; a < nrAct; a++)
            {
                int maksDur = 0;
                for (int k = 0; k < problemiObj.precedenceRelationsPrSuc[a][1]; k++)
                    maksDur = Math.Max(maksDur, problemiObj.DicT[a][k, 1]);
                horizonti += maksDur;
            }

            // nje fillim per aktivitet, nje interval opsional per mod, saktesisht nje mod i zgjedhur
            IntVar[] fillimi = new IntVar[nrAct];
            BoolVar[][] modi = new BoolVar[nrAct][];
            IntervalVar[][] intervali = new IntervalVar[nrAct][];
            long[][] zgjatja = new long[nrAct][];
            for (int a = 0; a < nrAct; a++)
            {
                int nrMod = problemiObj.precedenceRelationsPrSuc[a][1];
                // The lower bound is column 2 of the activity's own project, found through
                // Rezultati.actThjeshtimi.
                fillimi[a] = model.NewIntVar(problemiObj.projectInfoPr[Rezultati.actThjeshtimi[a, 0], 2], horizonti, "s" + a);
                modi[a] = new BoolVar[nrMod];
                intervali[a] = new IntervalVar[nrMod];
                zgjatja[a] = new long[nrMod];
                for (int k = 0; k < nrMod; k++)
                {
                    zgjatja[a][k] = problemiObj.DicT[a][k, 1];
                    modi[a][k] = model.NewBoolVar("m" + a + "_" + k);
                    // All of an activity's intervals share its start variable. Each interval is
                    // present only when its mode literal is true, so AddExactlyOne leaves exactly
                    // one real interval per activity.
                    intervali[a][k] = model.NewOptionalFixedSizeIntervalVar(fillimi[a], zgjatja[a][k], modi[a][k], "i" + a + "_" + k);
                }
                model.AddExactlyOne(modi[a]);
            }

            // pasardhesit fillojne pasi mbaron aktiviteti
            for (int a = 0; a < nrAct; a++)
                for (int d = 3; d < problemiObj.precedenceRelationsPrSuc[a].Length; d++)
                    model.Add(fillimi[problemiObj.precedenceRelationsPrSuc[a][d]] >= fillimi[a] + LinearExpr.WeightedSum(modi[a], zgjatja[a]));

            // burimet: te ripertritshme globale dhe lokale, te paripertritshme per projekt
            CumulativeConstraint[] globale = new CumulativeConstraint[problemiObj.noResourcesTotal];
            LinearExpr[] fundi = new LinearExpr[nrProj];
            long konstantja = 0;
            for (int p = 0; p < nrProj; p++)
            {
                int fill = Rezultati.fillFundProjekteve[p, 0];
                int fund = Rezultati.fillFundProjekteve[p, 1];
                for (int r = 0; r < problemiObj.noResourcesTotal; r++)
                {
                    // Resources with index below project column 6 are renewable and the rest are
                    // nonrenewable. A local capacity of -1 selects the global capacity, whose
                    // cumulative constraint is created once and shared by every project that uses
                    // it.
                    bool riperteritshme = r < problemiObj.projectInfoPr[p, 6];
                    CumulativeConstraint burimi = null;
                    if (riperteritshme && problemiObj.localResources[p, r] == -1)
                        burimi = globale[r] = globale[r] ?? model.AddCumulative(problemiObj.globalResources[r]);
                    else if (riperteritshme)
                        burimi = model.AddCumulative(problemiObj.localResources[p, r]);
                    LinearExpr konsumi = LinearExpr.Constant(0);
                    for (int a = fill; a <= fund; a++)
                        for (int k = 0; k < modi[a].Length; k++)
                        {
                            int kerkesa = problemiObj.DicT[a][k, 2 + r];
                            // Renewable demand goes to the cumulative constraint. Nonrenewable use
                            // is summed over the chosen modes and capped below by the project's
                            // local amount.
                            if (burimi != null)
                                burimi.AddDemand(intervali[a][k], kerkesa);
                            else
                                konsumi += kerkesa * modi[a][k];
                        }
                    if (burimi == null)
                        model.Add(konsumi <= problemiObj.localResources[p, r]);
                }
                // A project's end is taken as the start time of its last activity index.
                fundi[p] = fillimi[fund];
                konstantja += problemiObj.projectInfoPr[p, 2] + problemiObj.projectInfoPr[p, 5];
            }

            // TPD * 100000 + TMS
            IntVar tms = model.NewIntVar(0, horizonti, "TMS");
            model.AddMaxEquality(tms, fundi);
            // For example, end times summing to 120, konstantja 100 and TMS 70 give 20*100000+70 =
            // 2000070. TPD dominates as long as TMS stays below 100000.
            model.Minimize(LinearExpr.Sum(fundi) * 100000 - konstantja * 100000 + tms);

            CpSolver solver = new CpSolver();
            solver.StringParameters = "max_time_in_seconds:" + Rezultati.nrSec;
            CpSolverStatus statusi = solver.Solve(model);
            // Infeasible, Unknown and ModelInvalid all map to 0.
            int rezultati = statusi == CpSolverStatus.Optimal ? 2 : statusi == CpSolverStatus.Feasible ? 1 : 0;
            if (rezultati > 0)
            {
                Rezultati.rezultatiPerfundimtar = new int[nrAct, 3];
                for (int a = 0; a < nrAct; a++)
                {
                    // Only the mode whose literal is true writes its mode number and duration.
                    for (int k = 0; k < modi[a].Length; k++)
                        if (solver.BooleanValue(modi[a][k]))
                        {
                            Rezultati.rezultatiPerfundimtar[a, 0] = problemiObj.DicT[a][k, 0];
                            Rezultati.rezultatiPerfundimtar[a, 1] = problemiObj.DicT[a][k, 1];
                        }
                    Rezultati.rezultatiPerfundimtar[a, 2] = (int)solver.Value(fillimi[a]);
                }
                // deltaF holds the combined objective, not TPD alone.
                Rezultati.deltaF = (int)solver.ObjectiveValue;
            }

            // When no solution is found, deltaF keeps its previous value and is still printed and
            // written.
            Console.WriteLine("Result: " + Rezultati.deltaF);
            using (StreamWriter outputFile = File.AppendText(Path.Combine(Rezultati.str, "Result.txt")))
            {
                outputFile.Write("{0, -16}", Rezultati.deltaF);
                outputFile.WriteLine();
            }
            // The MMLib flag chooses which schedule format is written.
            if (rezultati > 0 && Rezultati.MMLib)
                Rezultati.ShkruajNeFilePSP(emri);
            else if (rezultati > 0)
                Rezultati.ShkruajNeFile(emri);
            ShkruajNeWS(emri, rezultati, koha);
            return rezultati;
        }

        // shton nje rresht ne fleten e koheve: instanca, rezultati, optimal apo i mundshem, sekondat
        private static void ShkruajNeWS(string emri, int rezultati, Stopwatch koha)
        {
            // The status word is picked by indexing with the return code, so 0, 1 and 2 map to
            // none, feasible and optimal.
            using (StreamWriter outputFile = File.AppendText(Rezultati.timeWS))
                outputFile.WriteLine("{0, -16} {1, -16} {2, -16} {3, -16}", emri, Rezultati.deltaF,
                    new[] { "none", "feasible", "optimal" }[rezultati], koha.Elapsed.TotalSeconds.ToString("0.00"));
        }
    }
}
