/*
 * Runs an iterated local search on four Solution objects at once, with one thread per object in
 * each phase, and keeps the best objective value in the static Rezultati class. GjejZgjidhje first
 * builds and seeds the solutions, then runs improvement rounds until no round improves or
 * Rezultati.initDt passes. It then loops until Rezultati.Over is set: neighbourhood search, then
 * an improvement or move phase, an acceptance step, and a perturbation. In GjejZgjidhje, every
 * Rezultati.KtheMax call comes after all worker threads have joined. That call picks the solution
 * with the lowest deltaF, and AcceptanceCriterion copies that solution out and syncs all four
 * solutions. MbaroProgramin is a timer-style handler that writes the best result and ends the
 * process.
 */
using System;
using System.IO;
using System.Threading;

/*
 * - https://en.wikipedia.org/wiki/Iterated_local_search
 * 
 * Algorithm ITERATED_LOCAL_SEARCH
     * s0 := GenerateInitialSolution;
     * s∗ := LocalSearch(s0);
     * repeat
     * s' := Perturbation(s∗,history);
     * s'' := LocalSearch(s'); 
     * s∗ := AcceptanceCriterion(s∗,s'',history);
     * until terminationcondition;
     * end
 */

namespace MPSMinCon
{
    internal class SearchMethod
    {
        /// <summary>
        /// Holds the four parallel solutions; each phase gives every slot its own thread, so the
        /// array length sets the thread count.
        /// </summary>
        private Solution[] solObj;
        /// <summary>
        /// Kept static so MbaroProgramin, which only receives timer arguments, can still name the
        /// solution file.
        /// </summary>
        private static string emstr;

        //ky eshtE funksion timeri
        private void MbaroProgramin(object source, System.Timers.ElapsedEventArgs e)
        {
            // KtheMax returns the lowest deltaF among the solutions and its index; on ties the
            // lower index wins.
            Rezultati.KtheMax(out var maksi, out var indeksi, solObj);
            int intreruar = 0;
            bool KaPermiresime = false;
            // Only the stored global best changes here; intreruar is a throwaway that
            // AcceptanceCriterion resets to 1 on improvement.
            KaPermiresime = Rezultati.AcceptanceCriterion(maksi, indeksi, ref KaPermiresime, ref intreruar, solObj);
            Console.WriteLine("Final result: " + Rezultati.deltaF + " " + DateTime.Now);

            if (Rezultati.MMLib)
                Rezultati.ShkruajNeFilePSP(emstr);
            else
                Rezultati.ShkruajNeFile(emstr);
            // Exit code 0 ends the whole process, including any running search threads.
            Environment.Exit(0);
        }


        public void GjejZgjidhje(string str, string emrstr)
        {
            emstr = emrstr;
            var pertSizeThreshold = 1;
            var gotNeighbor = false;
            var makespan = 0;
            solObj = new Solution[4];

            for(var i = 0; i < solObj.Length; ++i)
            {
                solObj[i] = new Solution(str);
            }

            // threadMapping is reused for every phase below, so each phase must join all of its
            // threads before the next phase overwrites the slots.
            var threadPoolSz = solObj.Length;
            var threadMapping = new Thread[threadPoolSz];

            for(var i = 0; i < threadPoolSz; ++i)
            {
                // Each lambda copies the index into j so that it captures its own value; capturing
                // i would read the loop variable after it has moved on.
                var j = i;
                threadMapping[i] = new Thread(() => solObj[j].GenerateInitSolution());
                threadMapping[i].Start();
            }

            for (var i = 0; i < threadPoolSz; ++i)
            {
                threadMapping[i].Join();
            }

            // Solution 0 alone seeds the shared result. Its objective becomes Rezultati.deltaF,
            // and its rendAct is block-copied into rezultati and then into rezultatiPerfundimtar.
            // Kopjo copies v1.Length ints, so the target array must be at least as large.
            solObj[0].InicializoRezultatin();


            Rezultati.deltaF = solObj[0].Funksioni_ObjFinal();
            Rezultati.Kopjo(solObj[0].rendAct, Rezultati.rezultati);
            Rezultati.Kopjo(Rezultati.rezultati, Rezultati.rezultatiPerfundimtar);

            Console.WriteLine("Working...");
            
            // For example, nrSec = 60 gives 60000 ms, so timerval is 60 seconds after the start.
            int miliseconds = Rezultati.nrSec * 1000;

            //*****starimi i terminimit
            var time = DateTime.Now;
            var timerval = time.AddMilliseconds(miliseconds);

            var temp = true;
            bool InitImprove = true;

            bool fundi = true;
            while (InitImprove && DateTime.Now < Rezultati.initDt)
            {
                InitImprove = false;

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    var j = i;
                    // All four threads get a ref to the same captured InitImprove, so if any of
                    // them sets it to true, the loop runs another round.
                    threadMapping[i] = new Thread(() => solObj[j]._InitTMC(ref InitImprove, j + 1));
                    threadMapping[i].Start();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }

                if (InitImprove)
                { 
                    Rezultati.KtheMax(out makespan, out var indksi, solObj);
                    // This overload always copies the winning solution into the shared arrays, but
                    // it lowers deltaF only when makespan is smaller.
                    Rezultati.AcceptanceCriterion(indksi, solObj, makespan);

                    // fundi makes _PCOM run only after the first improving round of this loop.
                    if (fundi)
                    {
                        for (var i = 0; i < threadPoolSz; ++i)
                        {
                            var j = i;
                            threadMapping[i] = new Thread(() => solObj[j]._PCOM());
                            threadMapping[i].Start();
                        }

                        for (var i = 0; i < threadPoolSz; ++i)
                        {
                            threadMapping[i].Join();
                        }
                        fundi = false;
                    }

                }
            }

            int cFPer = 0;

            while (!Rezultati.Over)
            {

                // Setting each deltaF to int.MaxValue means a solution that doesn't set a new
                // value in this round can never win KtheMax.
                Rezultati.Reseto(solObj);

                gotNeighbor = true;

                
                // Setting Over inside this loop does not end it; the loop runs until an acceptance
                // step reports no improvement.
                while (gotNeighbor)
                {
                    var t1 = new Thread(() => solObj[0]._ComE(true));
                    var t2 = new Thread(() => solObj[1]._ComF(true));
                    var t3 = new Thread(() => solObj[2]._ComE(false));
                    var t4 = new Thread(() => solObj[3]._ComF(false));

                    t1.Start();
                    t2.Start();
                    t3.Start();
                    t4.Start();

                   
                    t1.Join();
                    t2.Join();
                    t3.Join();
                    t4.Join();
                   
                    Rezultati.KtheMax(out makespan, out var indksi, solObj);

                    // On improvement, AcceptanceCriterion also resets pertSizeThreshold to 1.
                    // Otherwise, every solution runs KtheZgjidhjeZMMtoRACT and
                    // KtheRenditjeMMtoRend.
                    gotNeighbor = Rezultati.AcceptanceCriterion(makespan, indksi, ref gotNeighbor, ref pertSizeThreshold, solObj);

                    if (gotNeighbor)
                        temp = true;
                    if (DateTime.Now >= timerval)
                        Rezultati.Over = true;
                }

                if (temp)
                {
                    InitImprove = true;
                    while (InitImprove)
                    {
                        InitImprove = false;

                        for (var i = 0; i < threadPoolSz; ++i)
                        {
                            var j = i;
                            threadMapping[i] = new Thread(() => solObj[j]._MinConOMC(ref InitImprove));
                            threadMapping[i].Start();
                        }

                        for (var i = 0; i < threadPoolSz; ++i)
                        {
                            threadMapping[i].Join();
                        }

                        if (InitImprove)
                        {
                            Rezultati.KtheMax(out makespan, out var indksi, solObj);
                            Rezultati.AcceptanceCriterion(indksi, solObj, makespan);
                        }
                    }

                    for (var i = 0; i < threadPoolSz; ++i)
                    {
                        var j = i;
                        threadMapping[i] = new Thread(() => solObj[j]._PCOM());
                        threadMapping[i].Start();
                    }

                    for (var i = 0; i < threadPoolSz; ++i)
                    {
                        threadMapping[i].Join();
                    }

                    for (var i = 0; i < threadPoolSz; ++i)
                    {
                        var j = i;
                        threadMapping[i] = new Thread(() => solObj[j]._MinConTMC());
                        threadMapping[i].Start();
                    }

                    // cFPer grows only in this branch, so it decides the SJL/SJR pairing the next
                    // time the else branch runs.
                    cFPer++;

                }
                else
                {
                    // With cFPer = 0, solutions 0 and 2 run _MinConSJL and solutions 1 and 3 run
                    // _MinConSJR; with cFPer = 1, the two methods swap.
                    if (cFPer % 2 == 0)
                    {
                        for(var i = 0; i < threadPoolSz; ++i)
                        {
                            var j = i;
                            if (j % 2 == 0)
                                threadMapping[i] = new Thread(() => solObj[j]._MinConSJL());
                            else
                                threadMapping[i] = new Thread(() => solObj[j]._MinConSJR());

                            threadMapping[i].Start();
                        }
                    }
                    else
                    {
                        for (var i = 0; i < threadPoolSz; ++i)
                        {
                            var j = i;
                            if (j % 2 == 0)
                                threadMapping[i] = new Thread(() => solObj[j]._MinConSJR());
                            else
                                threadMapping[i] = new Thread(() => solObj[j]._MinConSJL());

                            threadMapping[i].Start();
                        }
                    }
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }
                

                Rezultati.KtheMax(out makespan, out var indeksi, solObj);

                gotNeighbor = Rezultati.AcceptanceCriterion(makespan, indeksi, ref gotNeighbor, ref pertSizeThreshold, solObj);

                if (gotNeighbor)
                {
                    temp = true;
                }
                else
                {
                    // Flipping temp after a failed round makes the next round take the other
                    // branch. The threshold grows by one, for example 1, 2, 3, until an
                    // improvement resets it to 1.
                    temp = !temp;
                    pertSizeThreshold = pertSizeThreshold + 1;
                }

                if (DateTime.Now >= timerval)
                    Rezultati.Over = true;

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    var j = i;
                    // Every solution is perturbed with the same current threshold, after
                    // acceptance has synced them.
                    threadMapping[i] = new Thread(() => solObj[j].Perturbate(pertSizeThreshold));
                    threadMapping[i].Start();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }
            }

            Console.WriteLine("Result: " + Rezultati.deltaF);

            // Appends the final deltaF, left-aligned in 16 characters, to Result.txt under
            // Rezultati.str.
            using (StreamWriter outputFile = File.AppendText(Path.Combine(Rezultati.str, "Result.txt")))
            {
                outputFile.Write("{0, -16}", Rezultati.deltaF);
                outputFile.WriteLine();
            }
            // MMLib picks the output layout: ShkruajNeFilePSP writes three columns per activity,
            // and ShkruajNeFile writes four columns with some values shifted down by one.
            if (Rezultati.MMLib)
                Rezultati.ShkruajNeFilePSP(emrstr);
            else
                Rezultati.ShkruajNeFile(emrstr);
        }
    }
}
