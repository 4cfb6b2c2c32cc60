/*
 * Holds one candidate schedule for a multi-project instance read from a file and improves it with
 * randomized local search moves. Per-activity mode, duration and start time live in rendAct,
 * indexed by activity id. vAct gives the order in which activities are scheduled. zgjidhjaMeeMire,
 * varguActMM and deltaF keep the best pair found and its score. The move methods change modes or
 * the order, and most mode changes are first checked against nonrenewable local limits by
 * NonRenLocalModCh. Scheduler then rebuilds start times from some position, Funksioni_ObjFinal
 * scores the result, and a lower score is copied into the best arrays. Several members read and
 * write static state in Rezultati, so the constructor, GenerateInitSolution and
 * InicializoRezultatin set up what the search methods rely on.
 */
using System;
using System.Collections;
using System.IO;


namespace MPSMinCon
{
    internal class Solution
    {
        /// <summary>
        /// Parsed instance data; every lookup of precedence lists, mode tables, resource limits and
        /// project info in this class goes through it.
        /// </summary>
        Problemi problemiObj;
        /// <summary>
        /// Best per-activity rows found so far, in the same layout as rendAct. It is written
        /// together with varguActMM whenever deltaF improves, so the two describe the same
        /// solution.
        /// </summary>
        public int[,] zgjidhjaMeeMire;
        /// <summary>
        /// Working rows indexed by activity id: column 0 is the chosen mode, column 1 its duration
        /// and column 2 the start time set by Scheduler. Several search methods replace this
        /// reference with a new array instead of copying into it.
        /// </summary>
        public int[,] rendAct;
        /// <summary>
        /// Working activity list: position i holds the id scheduled i-th. Scheduler reads
        /// predecessor finish times while walking it in order, so predecessors must sit at earlier
        /// positions for those times to be current.
        /// </summary>
        private int[] vAct;
        private int[] varguActMM;
        private int NrAct;
        private int NrProj;
        /// <summary>
        /// Seeded from the hash of a fresh Guid, so Solution objects created in quick succession
        /// draw different random streams.
        /// </summary>
        Random rand = new Random(Guid.NewGuid().GetHashCode());
        internal int[] Timeline_i;
        /// <summary>
        /// Score of the best stored solution. Starting at Int32.MaxValue lets any finite score
        /// found by a search method beat it.
        /// </summary>
        public int deltaF = Int32.MaxValue;

        /// <summary>
        /// Shared output of the resource checks. NonRenLocalModCh adds project indexes and
        /// KtheVarNeKonfliktRenLocl adds sequence positions. Callers clear it before each check and
        /// treat a non-empty list as infeasible.
        /// </summary>
        internal ArrayList varConflict = new ArrayList();
        
        /// <summary>
        /// Opens the instance file at the given path and derives search settings stored in the
        /// static Rezultati class. It then builds the initial sequence and starts the run clocks.
        /// </summary>
        public Solution(string str) // constructor for 1st instantation
        {
            problemiObj = new Problemi(new StreamReader(str));
            
            NrAct = problemiObj.noActivitiesTotal;
            NrProj = problemiObj.noProjects;
            // Integer arithmetic in whole units before scaling to milliseconds. With 210 rows in
            // aModRes, 5 projects and 100 activities, (210 − 10) / (100 − 10) = 2, so OpExecTime
            // becomes 2000 and _MinConTMC runs for two seconds.
            Rezultati.OpExecTime = (problemiObj.aModRes.GetLength(0) - NrProj * 2) / (NrAct - NrProj * 2);
            Rezultati.OpExecTime *= 1000;
            Rezultati.projFill = new int[NrProj];
            Rezultati.Starti = Rezultati.GjejStartin(problemiObj);
            // Tabu list lengths are integer fractions of the activity count: 50 activities give a
            // mode list of 15 (30 percent) and a sequence list of 10 (one fifth).
            Rezultati.modesTabuListLen = NrAct * 30 / 100;
            Rezultati.seqTabuListLen = NrAct / 5;
            // Must run after NrAct and NrProj are set, because it sizes every working array from
            // them.
            GjeneroInit();
            
            Rezultati.stDt = DateTime.Now;
            // initDt lies 60 seconds after stDt.
            Rezultati.initDt = Rezultati.stDt.AddMilliseconds(60000);
            // altDt is set only for runs longer than 600 seconds, to the midpoint of nrSec; for
            // example 1200 seconds gives 600000 ms after stDt.
            if (Rezultati.nrSec > 600)
                Rezultati.altDt = Rezultati.stDt.AddMilliseconds(Rezultati.nrSec / 2 * 1000);
        }

        /// <summary>
        /// Builds the first activity list per project and gives each activity its shortest-duration
        /// mode. For each project it walks the project's predecessor rows in stored order and
        /// appends an activity only once all its listed predecessors already appear in vAct. A
        /// blocked activity is retried on the next step without advancing. When a pass of
        /// projectInfoPr[j,1] steps ends before the project is complete, the pass restarts at the
        /// project's first slot. Start times written here are provisional; Scheduler recomputes
        /// them later.
        /// </summary>
        private void GjeneroInit() // Pra fillimisht per secilin insttance
        {
            rendAct = new int[NrAct, 3];
            vAct = new int[NrAct];
            zgjidhjaMeeMire = new int[NrAct, 3];
            varguActMM = new int[NrAct];
            Timeline_i = new int[NrProj];
            int act = 0;
            // prkt is the index of the current project's first row, used both in
            // precedenceRelationsPrPre and as the first slot in vAct; the code treats each
            // project's rows as contiguous and in project order.
            int prkt = 0;
            // h is a running sum of chosen durations across all projects. It is never reset, so
            // provisional starts keep growing from one project to the next.
            int h = 0;
            for (int j = 0; j < NrProj; j++)
            {
                // vargu counts the placement steps left in the current pass; it starts at the
                // project's activity count from column 1 of projectInfoPr.
                int vargu = problemiObj.projectInfoPr[j, 1];
                int ki = prkt;
                // Column 2 of the project's info row is the start given to activities without
                // predecessors, the same default Scheduler applies.
                int timen = problemiObj.projectInfoPr[j,2];
                while (vargu > 0)
                {
                    // Entries from index 3 onward list predecessors, so a length above 3 means the
                    // activity has at least one.
                    if (problemiObj.precedenceRelationsPrPre[ki].Length > 3) // kontrollojme kushtin e para(mos varet nga asnje aktivitet)
                    {
                        int l = 3;
                        bool kushti = false;
                        // The scan stops at the first predecessor not yet in vAct; kushti true
                        // then means the activity must wait.
                        while ((!kushti) && (l < (problemiObj.precedenceRelationsPrPre[ki].Length))) // kontrollojme kushtin e dyte (te varri mos jete permba renditjes aktuale)
                        {
                            if (!VarguPermban(problemiObj.precedenceRelationsPrPre[ki][l]))
                                kushti = true;
                            l++;
                        }
                        if (!kushti)
                        {
                            int amod = 0;
                            int adur = 0;
                            // Index 2 of the precedence row is the activity id stored in the
                            // sequence.
                            vAct[act] = problemiObj.precedenceRelationsPrPre[ki][2];
                            KtheModin(vAct[act], ref amod, ref adur);
                            rendAct[act, 0] = amod; rendAct[act, 1] = adur;
                            h += adur;
                            // The provisional start equals the cumulative duration including this
                            // activity; for example, durations 3 then 4 give starts 3 and 7.
                            rendAct[act, 2] = h;
                        
                            act++;
                            ki++;
                        }
                    }
                    else
                    {
                        // A length of exactly 3 means no predecessors, so the activity is placed
                        // at once at the project start time.
                        if (problemiObj.precedenceRelationsPrPre[ki].Length == 3) // kemi rast aktivitetin fillestar
                        {
                            int amod = 0;
                            int adur = 0;
                            vAct[act] = problemiObj.precedenceRelationsPrPre[ki][2];
                            KtheModin(vAct[act], ref amod, ref adur);
                            rendAct[act, 0] = amod; rendAct[act, 1] = adur;
                            rendAct[act, 2] = timen;
                       
                            act++;
                            ki++;
                        }
                    }
                    // Each step uses up one unit of the pass, whether or not an activity was
                    // placed.
                    vargu--;
                    // kontrollojme nese eshte fundi i rendit te caktuar prej atyre qe e paraprijne ate dhe rreshtin e renditjes
                    if (vargu == 0 && ki < prkt + problemiObj.projectInfoPr[j,1])
                    {
                        // When the pass is spent but ki has not reached the project's end, ki,
                        // vargu and act reset and the pass starts over. Activities already written
                        // stay in vAct, so VarguPermban keeps finding them, and later activities
                        // can then pass the check.
                        ki = prkt; vargu = problemiObj.projectInfoPr[j,1]; act = prkt;
                    }
                }
                // Moves to the next project's first row; projectInfoPr column 1 must equal the
                // number of rows each project occupies.
                prkt += problemiObj.projectInfoPr[j,1];
            }

            // Plotesojme dhe kohen e mundshme maksimale per projekt
            int tmln = 0;
            // Records, for each project, column 2 of the last actThjeshtimi row in each run of
            // equal project ids. Rows must be grouped by project, and there must be no more runs
            // than NrProj, or the write to Timeline_i goes out of range. For example, project ids
            // 0,0,1,1,1 take entries from rows 1 and 4.
            for (int i = 0; i < Rezultati.AThjLen1-1; i++)
                if(Rezultati.actThjeshtimi[i, 0] != Rezultati.actThjeshtimi[i+1, 0])
                {
                    
                    Timeline_i[tmln] = Rezultati.actThjeshtimi[i, 2];
                    tmln++;
                }
            // The loop writes only where the project changes, so the final run is recorded here
            // from the last row.
            Timeline_i[tmln] = Rezultati.actThjeshtimi[Rezultati.AThjLen1 - 1, 2];
        }
        /// <summary>
        /// Picks the mode with the smallest duration among the first mode_size rows of the
        /// activity's mode table. The strict comparison keeps the earliest row on ties. With zero
        /// modes, adur stays Int32.MaxValue and amod is left unchanged.
        /// </summary>
        private void KtheModin(int act, ref int amod, ref int adur) 
        {
            int i = 0;
            adur = Int32.MaxValue;
            // Index 1 of the successor row holds the mode count; the other mode loops in this
            // class read it the same way.
            int mode_size = problemiObj.precedenceRelationsPrSuc[act][1];
            int[,] modd = problemiObj.DicT[act];
            while (i < mode_size)
            {
                if (modd[i, 1] < adur)
                {
                    amod = modd[i, 0];
                    adur = modd[i, 1];
                }
                i++;
            }

        }
        /// <summary>
        /// Linear scan over all NrAct slots, so the check in GjeneroInit costs a full scan for each
        /// predecessor tested.
        /// </summary>
        private bool VarguPermban(int vl) // kontrollon nese veprimi eshte ne varg 
        {
            int i = 0;
            while (i < NrAct)
            {
                if (vAct[i] == vl)
                    return true;
                i++;
            }
            return false;
        }

        // Funksioni objektiv per maksimume, qe nuk garanton sekuencialitetin
        internal int Funksioni_ObjFinal()
        {
            // Sums over projects the start of the project's last activity, minus the start of its
            // first, minus column 5 of its info row, and tracks the latest such start overall. The
            // sum is weighted by 100000 so it dominates, and the maximum only breaks ties.
            // Example: projects (30, 0, 10) and (45, 5, 15) give s = 20 + 25 = 45 and max = 45,
            // returning 4500045. Lower is better wherever this is compared.
            int s = 0;
            int max = 0;
            for (int l = 0; l < NrProj; l++)
            {
                s += rendAct[Rezultati.fillFundProjekteve[l, 1], 2] - rendAct[Rezultati.fillFundProjekteve[l, 0], 2] - problemiObj.projectInfoPr[l, 5];
                if (rendAct[Rezultati.fillFundProjekteve[l, 1], 2] > max)
                    max = rendAct[Rezultati.fillFundProjekteve[l, 1], 2];
            }
            return (s * 100000 + max);
        }
        /// <summary>
        /// Each copy helper moves a whole int array with Buffer.BlockCopy, whose count is in bytes,
        /// hence Length times sizeof(Int32). For the two-dimensional arrays, Length is the total
        /// element count, so all three columns move. The destination must already exist and be at
        /// least as large.
        /// </summary>
        internal void KtheZgjidhjeZMMtoRACT()
        {
            Buffer.BlockCopy(zgjidhjaMeeMire,0, rendAct, 0, zgjidhjaMeeMire.Length* sizeof(Int32));
        }
        internal void KtheRenditjeMMtoRend()
        {
            Buffer.BlockCopy(varguActMM, 0, vAct, 0, varguActMM.Length * sizeof(Int32));
        }
        internal void KtheRenditjeRendtoMM()
        {
            Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
        }
        /// <summary>
        /// Rezultati.rezultati and renditjaMM must be allocated, for example by
        /// InicializoRezultatin, before this and the other Rezultati copies run.
        /// </summary>
        internal void KtheZgjidhjeReztoRACT()
        {
            Buffer.BlockCopy(Rezultati.rezultati,0, rendAct, 0, Rezultati.rezultati.Length * sizeof(Int32));
        }
        internal void KtheRenditjetoRACT()
        {
            Buffer.BlockCopy(Rezultati.renditjaMM, 0, vAct, 0, Rezultati.renditjaMM.Length * sizeof(Int32));
        }
        internal void KtheRenditjeMM()
        {
            Buffer.BlockCopy(varguActMM, 0, Rezultati.renditjaMM, 0, varguActMM.Length * sizeof(Int32));
        }
        internal void KtheZgjidhjeZMMtoRez()
        {
            Buffer.BlockCopy(zgjidhjaMeeMire,0, Rezultati.rezultati, 0, zgjidhjaMeeMire.Length * sizeof(Int32));
        }

        /// <summary>
        /// Checks renewable capacity for the activities running at one time point; the list holds
        /// positions in vAct. For each position, the row of the activity's current mode in DicT
        /// supplies its use per resource at columns k + 2. Uses are summed per project over the
        /// first projectInfoPr[p,6] resources. If any total exceeds its limit, every position in
        /// the list is added to varConflict once.
        /// </summary>
        private void KtheVarNeKonfliktRenLocl(ArrayList act)
        {
            int akt;
            int amod = 0;
            // Accumulates use of shared resources across all projects, indexed by resource column.
            int[] res_consumed = new int[problemiObj.globalResources.Length];

            int rows = problemiObj.localResources.GetLength(0);
            int cols = problemiObj.localResources.GetLength(1);
            int[,] koord_helpRen = new int[rows, cols];

            for (int l = 0; l < act.Count; l++)
            {
                int z = (int)act[l];
                akt = vAct[z];
                amod = rendAct[vAct[z], 0];
                int kMod = 0;

                int[,] koord = problemiObj.DicT[akt];
                // The loop bound is the activity's mode count; only the row whose mode matches the
                // current one contributes.
                for (int i = problemiObj.precedenceRelationsPrSuc[akt][1]; kMod < i; kMod++)
                {
                    if (koord[kMod, 0] == amod)
                    {
                        // Column 0 of actThjeshtimi gives the activity's project, and column 6 of
                        // that project's info row the number of resources summed.
                        int mks = problemiObj.projectInfoPr[Rezultati.actThjeshtimi[akt, 0], 6];

                        for (int k = 0; k < mks; k++)
                        {
                            koord_helpRen[Rezultati.actThjeshtimi[akt, 0], k] += koord[kMod, k + 2];
                        }

                    }

                }

            }
            for (int i = 0; i < rows; i++)
            {
                int maks_project = problemiObj.projectInfoPr[i, 6];
                for (int j = 0; j < maks_project; j++)
                {
                    // A negative local limit marks a column checked against the global capacity
                    // instead. Use from every project with a negative entry there is summed in
                    // res_consumed before comparing. For example, two projects each using 4 units
                    // against a global limit of 6 pass at the first project (4) and fail at the
                    // second (8).
                    if (problemiObj.localResources[i, j] < 0)
                    {
                        res_consumed[j] += koord_helpRen[i, j];
                        if (res_consumed[j] > problemiObj.globalResources[j])
                        {
                            foreach (int v in act)
                            {
                                if (!varConflict.Contains(v))
                                    varConflict.Add(v);
                            }
                            // The break ends only this project's column loop; later projects are
                            // still summed and checked.
                            break;
                        }
                    }
                    else if (koord_helpRen[i, j] > problemiObj.localResources[i, j])
                    {
                        foreach (int v in act)
                        {
                            if (!varConflict.Contains(v))
                                varConflict.Add(v);
                        }
                        break;
                    }
                }


            }
        }
        /// <summary>
        /// Produces the starting solution. Modes are changed until nonrenewable local limits hold,
        /// then a full schedule is built from position 0, and the sequence is saved as the best
        /// sequence. zgjidhjaMeeMire and deltaF are not set here.
        /// </summary>
        internal void GenerateInitSolution()
        {

            SNonRenRes();
            Scheduler(0);
            KtheRenditjeRendtoMM();
        }

        /// <summary>
        /// Repairs modes so no project exceeds its nonrenewable local limits. It picks a random
        /// violating project and a random split activity inside it. Each activity's mode is retuned
        /// from the split to the project's end, then from the project's first activity up to the
        /// split, stopping early once varConflict is empty. All projects are then rechecked. The
        /// loop has no other exit: it ends only when every project passes.
        /// </summary>
        private void SNonRenRes()
        {
            bool kushti = false;
            // Snapshot of the rows on entry, used to restart from the starting modes.
            int[,] rendTest = new int[NrAct, 3];
            Buffer.BlockCopy(rendAct, 0, rendTest, 0, rendAct.Length * sizeof(Int32));
            int prj = -1;
            int provat = 0;
            ArrayList aTst = new ArrayList();
            for (int l = 0; l < NrProj; l++)
            {
                aTst.Add(l);
            }
            varConflict.Clear();
            int conflMax = NonRenLocalModCh(aTst);
            int amax = -2;
            int vrgMin = -1;
            int vrgMax = -1;
            if (varConflict.Count > 0)
            {
                prj = rand.Next(0, varConflict.Count);
                prj = (int)varConflict[prj];
                amax = problemiObj.projectInfoPr[prj, 1];
                // vrgMin is the project's first activity id. The project's ids are consecutive, so
                // vrgMin to vrgMin + amax − 1 cover it. vrgMax is drawn from that range, upper
                // bound exclusive: first id 20 and 8 activities give 20..27.
                vrgMin = Rezultati.fillFundProjekteve[prj, 0];

                vrgMax = rand.Next(vrgMin, amax + vrgMin);
            }
            else
                kushti = true;

            while (!kushti)
            {
                // First pass: from the split to the project's last id, leaving as soon as a retune
                // leaves varConflict empty.
                for (int y = vrgMax; y < amax + vrgMin; y++)
                {
                    SposNRRSec(y, prj);
                    if (varConflict.Count == 0)
                    {
                        break;
                    }
                }
                if (varConflict.Count == 0)
                    kushti = true;
                else
                {
                    // Second pass covers the ids before the split.
                    for (int y = vrgMin; y < vrgMax; y++)
                    {
                        SposNRRSec(y, prj);
                        if (varConflict.Count == 0)
                        {
                            break;
                        }
                    }
                    if (varConflict.Count == 0)
                        kushti = true;
                }
                varConflict.Clear();
                conflMax = NonRenLocalModCh(aTst);
                if (varConflict.Count > 0)
                {
                    kushti = false;
                    // After more than NrProj failed rounds, every mode goes back to the entry
                    // snapshot and the count restarts.
                    if (provat > NrProj)
                    {
                        Buffer.BlockCopy(rendTest, 0, rendAct, 0, rendTest.Length * sizeof(Int32));
                        provat = 0;
                    }
                    prj = rand.Next(0, varConflict.Count);
                    prj = (int)varConflict[prj];
                    amax = problemiObj.projectInfoPr[prj, 1];
                    vrgMin = Rezultati.fillFundProjekteve[prj, 0];
                    vrgMax = rand.Next(vrgMin, amax + vrgMin);
                    provat++;
                }
            }
        }
        /// <summary>
        /// Tries every mode of activity z, an activity id used directly as the row index. It keeps
        /// the row set with the smallest nonrenewable conflict total for project prj1; the &lt;=
        /// comparison lets a later mode win a tie. With a single mode, nothing is tried and the
        /// original mode and duration stay. Only modes and durations change here; start times are
        /// not recomputed.
        /// </summary>
        private void SposNRRSec(int z, int prj1)
        {
            int origMod, origDur;
            int i = z;
            ArrayList akt = new ArrayList(); akt.Add(prj1);
            origMod = rendAct[i, 0]; origDur = rendAct[i, 1];
            int konflMin = Int32.MaxValue;
            int amin;
            int[,] rendTemp = new int[NrAct, 3];
            bool gjet = false;
            int modsz = problemiObj.precedenceRelationsPrSuc[z][1];
            if (modsz > 1)
            {

                int mod = 0;
                int[,] koografik = problemiObj.DicT[z];
                while (mod < modsz)
                {
                    rendAct[i, 0] = koografik[mod, 0]; rendAct[i, 1] = koografik[mod, 1];
                    varConflict.Clear();
                    amin = NonRenLocalModCh(akt);
                    if (amin <= konflMin)
                    {
                        konflMin = amin;
                        Buffer.BlockCopy(rendAct, 0, rendTemp, 0, rendAct.Length * sizeof(Int32));
                        gjet = true;
                    }
                    mod++;
                }

            }
            if (gjet)
            {
                Buffer.BlockCopy(rendTemp, 0, rendAct, 0, rendTemp.Length * sizeof(Int32));
            }
            else
            {
                rendAct[i, 0] = origMod; rendAct[i, 1] = origDur;
            }
        }
        /// <summary>
        /// For each listed project, sums the nonrenewable use of every activity in its id range
        /// under its current mode, over the last projectInfoPr[l,7] resource columns. Each total is
        /// compared with localResources. Every over-limit column adds its whole total, not the
        /// excess, to the returned value, and puts the project into varConflict once. For example,
        /// a limit of 10 and a total of 12 add 12.
        /// </summary>
        private int NonRenLocalModCh(ArrayList aNeTst)
        {

            int SasiaAct;
            int rows = problemiObj.localResources.GetLength(0);
            int cols = problemiObj.localResources.GetLength(1);
            int[,] koord_helpRen = new int[rows, cols];
            int konflikti = 0;
            int Mksm1 = Rezultati.AModLen2 - 1;

            foreach (int l in aNeTst)
            {
                SasiaAct = problemiObj.projectInfoPr[l, 1];
                int vel;
                if (NrProj > 1)
                    vel = KtheIndeksBSPr(l);
                else
                    vel = 0;
                int vargu = Rezultati.fillFundProjekteve[l, 0];
                int fundi = Rezultati.fillFundProjekteve[l, 1];
                int local = problemiObj.projectInfoPr[l, 7];
                // Local nonrenewable resources occupy the last local columns, so the scan starts
                // at cols − local; for example, 6 columns with 2 local check columns 4 and 5.
                int local_res_beg = cols - local;
                for (int j = vargu; j <= fundi; j++)
                {
                    vel = 0;
                    
                    Rezultati.vDct[0] = j;
                    Rezultati.vDct[1] = rendAct[j, 0];
                    // The lookup key is the hash code of Rezultati.vDct plus j * 1000 plus the
                    // mode. Int32.GetHashCode returns the value itself, so activity 12 in mode 2
                    // gives that hash plus 12002. This must match how DicTaModes was keyed.
                    long value = (Rezultati.vDct.GetHashCode() + j * 1000 + rendAct[j, 0]).GetHashCode();
                    int[] koord = problemiObj.DicTaModes[value];
                    for (int i = local_res_beg; i < cols; i++)
                    {
                        // The mode vector stores resource column i at index i + 1.
                        koord_helpRen[l, i] += koord[i + 1];
                    }
                }


                for (int i = local_res_beg; i < cols; i++)

                {
                    if (koord_helpRen[l, i] > problemiObj.localResources[l, i])
                    {
                        konflikti += koord_helpRen[l, i];
                        if (!(varConflict.Contains(l)))
                            varConflict.Add(l);
                    }

                }


            }

            return konflikti;

        }

        /// <summary>
        /// Reverses the block of vAct from poz to poz + k, clipped to the array end, then repairs
        /// precedence inside the block and reschedules from poz. Example: poz 3 and k 2 swap
        /// positions 3 and 5 and leave 4. With 10 activities, poz 8 and k 5 clip k to 2 and the
        /// block to positions 8..9.
        /// </summary>
        internal void INVS(int poz, int k)
        {
            if ((NrAct - poz) < k) //nese k me i madh sesa numri i elementeve teper zvogelojme k
                k = NrAct - poz;
            // zhvendos fillimisht aq sa me shumice qe ndodhen si paraardhes
            int i = poz;
            int j = poz + k;
            if (j >= NrAct)
                j = NrAct - 1;
            while (i != j && i < j)
            {
                int c = vAct[i];
                vAct[i] = vAct[j];

                vAct[j] = c;
                i++;
                j--;
            }
            // pasi i zhvendosim ata aktivitetet, rregullohet nese blloqet e aktiviteteve qe jane shkembyer presin neper se ne instance pergjithsisht kane si precedence pasardhes
            j = poz + k;
            if (j >= NrAct)
                j = NrAct - 1;
            // Repair step: when a later entry in the block is a predecessor of the entry at i,
            // that predecessor moves to i. The entries from i to a − 1 shift right by one, so the
            // predecessor ends up ahead. Stepping i back makes the following passes revisit the
            // changed positions.
            for (i = poz; i <= j - 1; i++)
            {
                for (int a = i + 1; a <= j; a++)
                {
                    if (EshteParaardhesNeSeq(vAct[i], vAct[a]))
                    {
                        int t = vAct[i];
                        vAct[i] = vAct[a];
                        int l = i;
                        int m = a;
                        while (l < m)
                        {
                            int e = vAct[l + 1];
                            vAct[l + 1] = t;
                            t = e;
                            l++;
                        }
                        if (i > 0)
                            i--;
                    }

                }

            }
            Scheduler(poz);
        }

        /// <summary>
        /// True when k is listed among po's predecessors (entries from index 3) and both belong to
        /// the same project; pairs from different projects always give false.
        /// </summary>
        private bool EshteParaardhesNeSeq(int po, int k)
        {
            if (Rezultati.actThjeshtimi[po, 0] == Rezultati.actThjeshtimi[k, 0])
            {
                for (int z = 3; z < problemiObj.precedenceRelationsPrPre[po].Length; z++)
                {
                    if (problemiObj.precedenceRelationsPrPre[po][z] == k)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same test against po's successor list.
        /// </summary>
        private bool EshtePasardhesNeSeq(int po, int k)
        {
            if (Rezultati.actThjeshtimi[po, 0] == Rezultati.actThjeshtimi[k, 0])
            {
                for (int z = 3; z < problemiObj.precedenceRelationsPrSuc[po].Length; z++)
                {
                    if (problemiObj.precedenceRelationsPrSuc[po][z] == k)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Copies mode, duration and start of the 5 to 15 activities at positions from act onward
        /// out of Rezultati.rezultatiPerfundimtar; rand.Next excludes its upper bound, hence 16.
        /// The change is kept, with rescheduling from act, only if every affected project still
        /// meets its nonrenewable limits. Otherwise all rows revert to the snapshot.
        /// </summary>
        internal void CloneSeq(int act)
        {

            int maks = rand.Next(5, 16);
            // Clipping to the end: with 20 activities, act 10 and a draw of 12 give 22 ≥ 20, so
            // only positions 10..19 are copied.
            if ((maks + act) >= NrAct)
                maks = NrAct - act;
            int[,] rendTest = new int[NrAct, 3];

            ArrayList listProj = new ArrayList();

            Buffer.BlockCopy(rendAct, 0, rendTest, 0, rendAct.Length * sizeof(Int32));
            for (int d = act; d < act + maks; d++)
            {
                rendAct[vAct[d], 0] = Rezultati.rezultatiPerfundimtar[vAct[d], 0];
                rendAct[vAct[d], 1] = Rezultati.rezultatiPerfundimtar[vAct[d], 1];
                rendAct[vAct[d], 2] = Rezultati.rezultatiPerfundimtar[vAct[d], 2];
                int prj = Rezultati.actThjeshtimi[vAct[d], 0];
                if (!(listProj.Contains(prj)))
                    listProj.Add(prj);

            }
            varConflict.Clear();
            NonRenLocalModCh(listProj);
            if (varConflict.Count == 0)
            {
                Scheduler(act);
            }
            else
            {
                Buffer.BlockCopy(rendTest, 0, rendAct, 0, rendTest.Length * sizeof(Int32));

            }

        }
        /// <summary>
        /// Copies the rows of every activity of project prj, its consecutive ids from the first
        /// one, out of rezultatiPerfundimtar. It then reschedules from the sequence position of
        /// that first activity. Unlike CloneSeq, it runs no nonrenewable check before rescheduling.
        /// </summary>
        internal void CloneProj(int prj)
        {
            int xhir = ActIndk(Rezultati.fillFundProjekteve[prj, 0]);
            int old_n = xhir;
            int t = Rezultati.fillFundProjekteve[prj, 0];
            int p1 = problemiObj.projectInfoPr[prj, 1];
            for (int j = 0; j < p1; j++)
            {
                rendAct[t, 0] = Rezultati.rezultatiPerfundimtar[t, 0];
                rendAct[t, 1] = Rezultati.rezultatiPerfundimtar[t, 1];
                rendAct[t, 2] = Rezultati.rezultatiPerfundimtar[t, 2];

                t++;

            }

            // Positions before old_n keep their times; from there on Scheduler recomputes every
            // activity, including those of other projects.
            Scheduler(old_n);

        }
        /// <summary>
        /// Picks a random activity of project prj and finds its position in vAct. After the
        /// project's nonrenewable check, it either reschedules from that position or restores the
        /// snapshot taken beforehand.
        /// </summary>
        internal void CloneProjPart(int prj)
        {
            int xhir;
            int np, np1;
            int p1 = problemiObj.projectInfoPr[prj, 1];
            int minN, maxN;
            minN = 0;
            maxN = 0;


            np1 = rand.Next(minN, maxN);
            np = rand.Next(0, p1 - np1);

            int tmj = Rezultati.fillFundProjekteve[prj, 0];
            xhir = ActIndk(tmj + np);


            int xhir2 = xhir;
            ArrayList list1Proj = new ArrayList();
            int[,] rendTest1 = new int[NrAct, 3];
            Buffer.BlockCopy(rendAct, 0, rendTest1, 0, rendAct.Length * sizeof(Int32));
            int cActK = vAct[xhir];
            for (int j = 0; j < np1; j++)
            {
                rendAct[j + cActK, 0] = Rezultati.rezultatiPerfundimtar[j + cActK, 0];
                rendAct[j + cActK, 1] = Rezultati.rezultatiPerfundimtar[j + cActK, 1];
                rendAct[j + cActK, 2] = Rezultati.rezultatiPerfundimtar[j + cActK, 2];
            }
            list1Proj.Add(prj);

            varConflict.Clear();
            NonRenLocalModCh(list1Proj);
            if (varConflict.Count == 0)
            {
                Scheduler(xhir2);


            }
            else
            {
                Buffer.BlockCopy(rendTest1, 0, rendAct, 0, rendTest1.Length * sizeof(Int32));
            }

        }

        /// <summary>
        /// Sequence search that moves activities leftwards. Each round draws a position whose
        /// activity has predecessors and is not tabu in dcTN2, then calls MinConSJL. A result at or
        /// below deltaF is stored as the best. Rounds run freely for the first second, afterwards
        /// only while the previous round improved, with a hard stop at three seconds. The draw
        /// repeats until it finds such a position, so at least one must exist.
        /// </summary>
        internal void _MinConSJL()
        {

            // mk carries the best score found in this call through MinConSJL, which reports only
            // moves that beat it. Starting at MaxValue lets the first scored move count.
            int mk = Int32.MaxValue;
            int stn;
            bool kushti = true;
            DateTime fillimi = DateTime.Now;
            DateTime mbarimi1 = fillimi.AddMilliseconds(1000);
            DateTime mbarimi3 = fillimi.AddMilliseconds(3000);
            while ((kushti || DateTime.Now < mbarimi1) && DateTime.Now < mbarimi3)
            {
                kushti = false;
                stn = rand.Next(0, NrAct);
               
                int reld = problemiObj.precedenceRelationsPrPre[vAct[stn]].Length - 3;
                while (reld == 0 || Rezultati.IsTD(vAct[stn], Rezultati.seqTabuListLen, Rezultati.dcTN2))
                {
                    stn = rand.Next(0, NrAct);
                    reld = problemiObj.precedenceRelationsPrPre[vAct[stn]].Length - 3;
                }
                if (MinConSJL(stn, ref mk))
                {
                    if (mk <= deltaF)
                    {
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                        kushti = true;
                        deltaF = mk;
                    }
                }

            }
        }
        /// <summary>
        /// Two project-level moves, run only with more than one project, which also keeps the
        /// redraw of prj2 from looping forever. First, part or all of a random project is restored
        /// from the stored solution, with ND choosing which. Then ComF moves a different random
        /// project's activities to the front. The best is updated after each move.
        /// </summary>
        internal void _ComF(bool ND)
        {

            int dltF1 = Int32.MaxValue;
            {
                if (NrProj > 1)
                {
                    int prj1 = rand.Next(0, NrProj);
                    if (ND)
                        CloneProjPart(prj1);
                    else // supozohet qe ND = false
                        CloneProj(prj1);
                    dltF1 = Funksioni_ObjFinal();
                    if (dltF1 < deltaF)
                    {
                        deltaF = dltF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                    }
                    int prj2 = rand.Next(0, NrProj);
                    while (prj2 == prj1)
                        prj2 = rand.Next(0, NrProj);
                    ComF(prj2);
                    dltF1 = Funksioni_ObjFinal();
                    if (dltF1 < deltaF)
                    {
                        deltaF = dltF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                    }
                }
            }

        }
        /// <summary>
        /// Like _ComF, but ComE moves the second project to the end, and ND maps the other way. ND
        /// true calls CloneProj, only with several projects; ND false calls CloneProjPart even with
        /// a single project.
        /// </summary>
        internal void _ComE(bool ND)
        {
            int dltF1;
            int prj1 = rand.Next(0, NrProj);
       
            if (ND)
            {
                if (NrProj > 1)
                {
                    CloneProj(prj1);
                    dltF1 = Funksioni_ObjFinal();
                    if (dltF1 < deltaF)
                    {
                        deltaF = dltF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                    }
                }
            }
            else // nese ND eshte false
            {
                CloneProjPart(prj1);
                dltF1 = Funksioni_ObjFinal();
                if (dltF1 < deltaF)
                {
                    deltaF = dltF1;
                    Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                    Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                }
            }
            if (NrProj > 1)
            {
                int prj2 = rand.Next(0, NrProj);
                while (prj2 == prj1)
                    prj2 = rand.Next(0, NrProj);
                ComE(prj2);
                dltF1 = Funksioni_ObjFinal();
                if (dltF1 < deltaF)
                {
                    deltaF = dltF1;
                    Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                    Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                }
            }

        }
        /// <summary>
        /// Single-activity mode search. Each round draws a position not tabu in dcTN1 and runs
        /// MinConOMC from it. Rounds repeat while they improve deltaF, and KB is set to true
        /// whenever one does; it is never reset here. deltaF1 keeps the last accepted score, so
        /// later rounds must beat it.
        /// </summary>
        internal void _MinConOMC(ref bool KB)
        {
            int stn;

            bool kushti = true;
            int min = 0;
            int mks = NrAct;
            int deltaF1 = Int32.MaxValue;
            while (kushti)
            {
                kushti = false;
                stn = rand.Next(min, mks);
                while (Rezultati.IsTD(vAct[stn], Rezultati.modesTabuListLen, Rezultati.dcTN1))
                {
                    stn = rand.Next(min, mks);

                }
                if (MinConOMC(stn, ref deltaF1))
                {
                    if (deltaF1 < deltaF)
                    {
                        deltaF = deltaF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                        kushti = true; KB = true;
                    }
                }

            }

        }
        /// <summary>
        /// y restricts draws to one quarter of the sequence. With 40 activities mns is 10, and y =
        /// 2 draws from 9..19, upper bound exclusive; each quarter after the first starts one
        /// position early. Any other y draws from the whole sequence. MinConTMC then runs for one
        /// second, and op is set on each improvement of deltaF.
        /// </summary>
        internal void _InitTMC(ref bool op, int y)
        {
            int stn;
            int min = 0;
            int mks = NrAct;
            int mns = NrAct / 4;
            int deltaF1 = Int32.MaxValue;

            switch (y)
            {
                case 1:
                    min = 0;
                    mks = mns;
                    break;
                case 2:
                    min = mns - 1;
                    mks = 2 * mns;
                    break;
                case 3:
                    min = 2 * mns - 1;
                    mks = 3 * mns;
                    break;
                case 4:
                    min = 3 * mns - 1;
                    mks = 4 * mns;
                    break;
            }
            DateTime fillimi = DateTime.Now;
            DateTime mbarimi3 = fillimi.AddMilliseconds(1000);
            while ( DateTime.Now < mbarimi3)
            {
                stn = rand.Next(min, mks);
                while (Rezultati.IsT(vAct[stn]))
                {
                    stn = rand.Next(min, mks);

                }
                if (MinConTMC(stn, ref deltaF1))
                {
                    if (deltaF1 < deltaF)
                    {
                        deltaF = deltaF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                        op = true;
                    }
                }

            }



        }
        /// <summary>
        /// One PCom move on a random project when there is more than one, keeping the result if it
        /// lowers deltaF.
        /// </summary>
        internal void _PCOM()
        {

            {
                if (NrProj > 1)
                {
                    int prj = rand.Next(0, NrProj);
                    PCom(prj);
                    int deltaF1 = Funksioni_ObjFinal();
                    if (deltaF1 < deltaF)
                    {
                        deltaF = deltaF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                    }
                }
            }

        }
        /// <summary>
        /// Repeats MinConTMC for OpExecTime milliseconds from random positions not tabu under IsT.
        /// Unlike _InitTMC, it accepts ties with deltaF.
        /// </summary>
        internal void _MinConTMC()
        {
            int stn;
            int min = 0;
            int mks = NrAct;
            int dltF1 = Int32.MaxValue;
            DateTime koha_fillimi = DateTime.Now;
            DateTime koha_perfundimi = koha_fillimi.AddMilliseconds(Rezultati.OpExecTime);
            while (DateTime.Now < koha_perfundimi)
            {
                stn = rand.Next(min, mks);
                while (Rezultati.IsT(vAct[stn]))
                {
                    stn = rand.Next(min, mks);

                }
                if (MinConTMC(stn, ref dltF1))
                {
                    if (dltF1 <= deltaF)
                    {
                        deltaF = dltF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                    }
                }

            }


        }
        /// <summary>
        /// Block reversal search with the same timing as _MinConSJL, run only with more than one
        /// project. From the drawn position it scans back to the nearest earlier predecessor and
        /// reverses the stretch after it up to the drawn position. Example: drawn position 10 with
        /// a predecessor at 7 ends with s = 2, and INVS(8, 2) reverses positions 8..10. With no
        /// predecessor found, s equals the drawn position and the reversal starts at 0.
        /// </summary>
        internal void _INVS()
        {


            if (NrProj > 1)
            {
                int stn;
                int min = 0, mks = NrAct;
                bool kushti = true;
                int dltF1 = Int32.MaxValue;
                DateTime fillimi = DateTime.Now;
                DateTime mbarimi1 = fillimi.AddMilliseconds(1000);
                DateTime mbarimi3 = fillimi.AddMilliseconds(3000);
                while ((kushti || DateTime.Now < mbarimi1) && DateTime.Now < mbarimi3)
                {
                    kushti = false;
                    stn = rand.Next(min, mks);
                    int s;
                    int reld = problemiObj.precedenceRelationsPrPre[vAct[stn]].Length - 3;
                    while (reld == 0 || Rezultati.IsTD(vAct[stn], Rezultati.seqTabuListLen, Rezultati.dcTN2))
                    {
                        stn = rand.Next(min, mks);
                        reld = problemiObj.precedenceRelationsPrPre[vAct[stn]].Length - 3;
                    }
                    int j = stn - 1;
                    int a = vAct[stn];
                    s = 0;
                    while (!EshteParaardhesNeSeq(a, vAct[j]))
                    {
                        j--;
                        s++;
                        if (j < 0)
                        {
                            j = 0;
                            break;
                        }
                    }
                    INVS(stn - s, s);
                    dltF1 = Funksioni_ObjFinal();
                    if (dltF1 < deltaF)
                    {
                        kushti = true;
                        deltaF = dltF1;
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                    }

                }

            }
        }
        /// <summary>
        /// Allocates the Rezultati result arrays at this instance's size; the copy helpers and
        /// clone moves need them to exist first.
        /// </summary>
        internal void InicializoRezultatin()
        {
            //rezultati i persiprere
            Rezultati.rezultati = new int[NrAct, 3];
            Rezultati.renditjaMM = new int[NrAct];
            Rezultati.rezultatiPerfundimtar = new int[NrAct, 3];
        }


        /// <summary>
        /// True when a1 and a2 sit next to each other anywhere in the list, in either order.
        /// MinConTMC appends pairs, so adjacency across two recorded pairs also counts: the list 4,
        /// 7, 9, 2 matches the pair 7 and 9.
        /// </summary>
        private bool Perseriten(ArrayList aPers, int a1, int a2)
        {
            for (int i = 0; i < aPers.Count - 1; i++)
            {
                int x = (int)aPers[i];
                int y = (int)aPers[i + 1];
                if (((x == a1) && (y == a2)) || ((x == a2) && (y == a1)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Two-activity mode search. Within up to 11 positions from starti, it keeps positions with
        /// nonzero duration and draws two of them; both draws can land on the same position. Every
        /// mode combination that passes its projects' nonrenewable check is rescheduled from starti
        /// and scored. Rounds repeat while the last one improved the running best, and stop at a
        /// repeated pair. On success rendAct becomes the best array and dtf its score; otherwise
        /// the entry snapshot is put back by reference.
        /// </summary>
        internal bool MinConTMC(int starti, ref int dtf)
        {
            ArrayList pergjexuar = new ArrayList();
            ArrayList listConfl = new ArrayList();

            int FtKomp = dtf;
            int[,] origTime = new int[NrAct, 3];
            int[,] bestTime = new int[NrAct, 3];

            Buffer.BlockCopy(rendAct, 0, origTime, 0, rendAct.Length * sizeof(Int32));
            bool kushti = false;
            int mksma;
            // The window shrinks near the end: starti 95 of 100 activities gives 5 positions.
            if (NrAct - starti >= 11)
                mksma = 11;
            else
                mksma = NrAct - starti;
            for (int i = starti; i < starti + mksma; i++)
            {
                if (rendAct[vAct[i], 1] > 0)
                    pergjexuar.Add(i);



            }

            int aktivitetx, aktivitety;
            bool kushti1 = true;
            while ((kushti1) && (pergjexuar.Count > 1))
            {
                kushti1 = false;
                int Lokacionix = rand.Next(0, pergjexuar.Count);

                Lokacionix = (int)pergjexuar[Lokacionix];
                int x = vAct[Lokacionix];

                int Lokacionix1 = rand.Next(0, pergjexuar.Count);
                Lokacionix1 = (int)pergjexuar[Lokacionix1];
                int x1 = vAct[Lokacionix1];

                if (!(Perseriten(listConfl, Lokacionix, Lokacionix1)))
                {
                    listConfl.Add(Lokacionix);
                    listConfl.Add(Lokacionix1);

                    ArrayList aktivitetet = new ArrayList();

                    aktivitetx = Rezultati.actThjeshtimi[x, 0];
                    aktivitetet.Add(aktivitetx);
                    aktivitety = Rezultati.actThjeshtimi[x1, 0];

                    if (!aktivitetet.Contains(aktivitety))
                        aktivitetet.Add(aktivitety);


                    int mode_size_x = problemiObj.precedenceRelationsPrSuc[x][1];
                    int krejt = 0;
                    int modsz = problemiObj.precedenceRelationsPrSuc[x1][1];
                    krejt = 0;
                    int[,] modX = problemiObj.DicT[x];
                    int[,] modY = problemiObj.DicT[x1];
                    int origModx = rendAct[x, 0];
                    int origDurx = rendAct[x, 1];
                    int origTimex = rendAct[x, 2];
                    int origMody = rendAct[x1, 0];
                    int origDury = rendAct[x1, 1];
                    int origTimey = rendAct[x1, 2];

                    while (krejt < mode_size_x)
                    {
                        int newMode = modX[krejt, 0];
                        rendAct[x, 0] = newMode; rendAct[x, 1] = modX[krejt, 1];
                        int modi = 0;
                        while (modi < modsz)
                        {
                            int nm = modY[modi, 0];
                            int dr = modY[modi, 1];
                            // Skips only the combination where both activities keep their current
                            // modes; a change to either one is still tried.
                            if (!((newMode == origModx) && (origMody == nm)))
                            {
                                rendAct[x1, 0] = nm; rendAct[x1, 1] = dr;
                                varConflict.Clear();
                                NonRenLocalModCh(aktivitetet);
                                if (varConflict.Count == 0)
                                {

                                    Scheduler(starti);
                                    int nj = Funksioni_ObjFinal();
                                    if (nj < FtKomp)
                                    {
                                        FtKomp = nj;
                                        kushti = true;
                                        Buffer.BlockCopy(rendAct, 0, bestTime, 0, rendAct.Length * sizeof(Int32));
                                        kushti1 = true;
                                    }
                                }
                            }
                            modi++;
                        }
                        krejt++;
                    }
                    // Restoring the two rows makes the next pair start from the entry modes. Start
                    // times changed by Scheduler are not restored here. Each later trial
                    // reschedules from starti before scoring, and the final assignment replaces
                    // the whole array.
                    rendAct[x, 0] = origModx;
                    rendAct[x, 1] = origDurx;
                    rendAct[x, 2] = origTimex;
                    rendAct[x1, 0] = origMody;
                    rendAct[x1, 1] = origDury;
                    rendAct[x1, 2] = origTimey;

                }
            }
            if (kushti)
            {

                rendAct = bestTime;
                dtf = FtKomp;
                return true;
            }
            else
            {
                rendAct = origTime;
                return false;
            }
        }
        /// <summary>
        /// Tries one activity at a time: draws a candidate position, removes it from the pool, and
        /// tries every other mode that passes its project's nonrenewable check. Each such mode is
        /// rescheduled from starti and scored. Rounds continue while the previous one improved and
        /// candidates remain. Single-mode activities are skipped without any trial.
        /// </summary>
        internal bool MinConOMC(int starti, ref int dtf)
        {
            ArrayList pergjexuar = new ArrayList();

            bool kushti = false;
            int FtKomp = dtf;
            int[,] origTime = new int[NrAct, 3];
            int[,] bestTime = new int[NrAct, 3];
            Buffer.BlockCopy(rendAct, 0, origTime, 0, rendAct.Length * sizeof(Int32));
            int x;
            int mksma;
            if (NrAct - starti >= 11)
                mksma = 11;
            else
                mksma = NrAct - starti;
            for (int i = starti; i < starti + mksma; i++)
            {
                if (rendAct[vAct[i], 1] > 0)
                    pergjexuar.Add(i);



            }
            int Lokacionix;
            bool kushti1 = true;
            while ((kushti1) && (pergjexuar.Count > 0))
            {
                kushti1 = false;
                Lokacionix = rand.Next(0, pergjexuar.Count);

                Lokacionix = (int)pergjexuar[Lokacionix];
                x = vAct[Lokacionix];
                // ArrayList.Remove takes the first element equal to the boxed value, which is the
                // position just drawn, so it can't be drawn again.
                pergjexuar.Remove(Lokacionix);

                int origMod = rendAct[x, 0];
                int origDur = rendAct[x, 1];

                int origTime1 = rendAct[x, 2];
                int mode_size_x = problemiObj.precedenceRelationsPrSuc[x][1];
                int krejt = 0;
                if (mode_size_x > 1)
                {
                    krejt = 0;
                    int[,] mod_x = problemiObj.DicT[x];
                    int PRoj = Rezultati.actThjeshtimi[x, 0];
                    ArrayList aktivitet1 = new ArrayList();
                    if (!(aktivitet1.Contains(PRoj)))
                        aktivitet1.Add(PRoj);
                    while (krejt < mode_size_x)
                    {

                        if (!(mod_x[krejt, 0] == origMod))
                        {
                            rendAct[x, 0] = mod_x[krejt, 0];
                            rendAct[x, 1] = mod_x[krejt, 1];
                            varConflict.Clear();
                            NonRenLocalModCh(aktivitet1);
                            if (varConflict.Count == 0)
                            {

                                Scheduler(starti);
                                int nj = Funksioni_ObjFinal();
                                if (nj < FtKomp)
                                {
                                    FtKomp = nj;
                                    kushti = true;
                                    Buffer.BlockCopy(rendAct, 0, bestTime, 0, rendAct.Length * sizeof(Int32));
                                    kushti1 = true;
                                }

                            }
                        }
                        krejt++;

                    }
                    rendAct[x, 0] = origMod;
                    rendAct[x, 1] = origDur;
                    rendAct[x, 2] = origTime1;
                }
            }
            if (kushti)
            {

                rendAct = bestTime;
                dtf = FtKomp;
                return true;
            }
            else
            {
                rendAct = origTime;
                return false;
            }
        }
        /// <summary>
        /// Stable partition: the activities of prj move to the front in their current order, all
        /// others follow in theirs, and the whole sequence is rescheduled. Example: [a1, b1, a2,
        /// b2] with prj = a gives [a1, a2, b1, b2]. b1 goes to slot 2 during the scan, the first
        /// loop stops after a2, and the second loop copies b2 to slot 3.
        /// </summary>
        internal void ComF(int prj) //i projekti me te siperm do te jete i pari qe do te shfaqet
        {
            int[] rendTemp = new int[NrAct];
            int prjmax = problemiObj.projectInfoPr[prj, 1];
            int vel = 0;
            int kk = 0;
            int jashte = prjmax;
            while (vel < prjmax && kk < NrAct)
            {
                if (Rezultati.actThjeshtimi[vAct[kk], 0] == prj)
                {
                    rendTemp[vel] = vAct[kk];
                    vel++;
                }
                else
                {
                    rendTemp[jashte] = vAct[kk];
                    jashte++;
                }
                kk++;
            }
            while (jashte < NrAct)
            {
                rendTemp[jashte] = vAct[kk];
                jashte++;
                kk++;
            }
            vAct = rendTemp;

            Scheduler(0);
        }
        /// <summary>
        /// Mirror of ComF that moves prj's activities to the end. init records where the first of
        /// them stood; earlier positions keep their activities, so scheduling restarts there.
        /// Example: [a1, b1, a2, b2] with prj = a becomes [b1, b2, a1, a2] with init 0.
        /// </summary>
        internal void ComE(int prj)
        {
            int[] rendTemp = new int[NrAct];
            int prjmax = problemiObj.projectInfoPr[prj, 1];
            int noelem = 0; int j = NrAct - prjmax;
            int kk = 0;
            int init = -1;
            while (j < NrAct && kk < NrAct)
            {
                if (Rezultati.actThjeshtimi[vAct[kk], 0] != prj)
                {
                    rendTemp[noelem] = vAct[kk];
                    noelem++;
                }
                else
                {
                    if (init == -1)
                        init = kk;
                    rendTemp[j] = vAct[kk]; j++;

                }
                kk++;
            }
            while (kk < NrAct)
            {
                rendTemp[noelem] = vAct[kk];
                noelem++;
                kk++;
            }
            vAct = rendTemp;
            Scheduler(init);
        }
        /// <summary>
        /// Gathers the last prch1 activities of project pr1 into one contiguous block. prch1 is 20
        /// to 50 percent of the project size in steps of 5: 20 activities and a draw of 6 give 20 *
        /// 30 / 100 = 6. Scanning back from the position of the project's last activity, b becomes
        /// the position of the prch1-th activity of the project. The project's activities after b
        /// are packed right behind it, the others follow, and scheduling restarts at b.
        /// </summary>
        internal void PCom(int pr1)
        {
            int ext = 0;
            int b = -1;
            int[] modi1 = new int[NrAct];

            Buffer.BlockCopy(vAct, 0, modi1, 0, vAct.Length * sizeof(Int32));
            int kFilRnd = NrAct - 1;
            bool kushti = false;
            int prjsz1 = problemiObj.projectInfoPr[pr1, 1];
            int prch1 = rand.Next(4, 11);

            int Noel = 0;
            prch1 = (prjsz1 * (prch1 * 5)) / 100;
            ext = ActIndk(Rezultati.fillFundProjekteve[pr1, 1]);
            kFilRnd = ext;
            // The scan ends only once it has counted prch1 activities of the project, so prch1
            // must be at least one.
            while (!kushti)
            {
                if (Rezultati.actThjeshtimi[vAct[kFilRnd], 0] == pr1)
                {
                    Noel++;
                    if (Noel == prch1)
                    {
                        b = kFilRnd;
                        kushti = true;
                    }
                }
                kFilRnd--;
            }
            kFilRnd = b + 1;
            int k1 = b + 1;
            int k2 = prch1 + b;
            // Reads come from the unchanged copy modi1 while vAct is rewritten in place. Exactly
            // prch1 − 1 activities of pr1 follow b up to ext, filling b + 1 .. b + prch1 − 1, so
            // k2 starts right after them.
            while (kFilRnd <= ext)
            {
                if (Rezultati.actThjeshtimi[modi1[kFilRnd], 0] == pr1)
                {
                    vAct[k1] = modi1[kFilRnd];
                    k1++;
                }
                else
                {
                    vAct[k2] = modi1[kFilRnd];
                    k2++;
                }
                kFilRnd++;
            }
            Scheduler(b);
        }
        /// <summary>
        /// Applies nrPert successful random mode changes. A failed attempt redraws a position not
        /// tabu under IsT, and after a success the same position is tried first in the next round.
        /// Each round ends only on success, so some activity must have another mode that passes the
        /// check.
        /// </summary>
        internal void PerturbimiModeve(int nrPert)
        {
            int actPoz = rand.Next(0, NrAct);


            for (int i = 0; i < nrPert; i++)
            {
                while (!ManipuloModetBool(actPoz))
                {
                    actPoz = rand.Next(0, NrAct);

                    while (Rezultati.IsT(vAct[actPoz]))
                    {
                        actPoz = rand.Next(0, NrAct);
                    }

                }
            }
        }
        /// <summary>
        /// z arrives as a sequence position and is turned into its activity id, then a random mode
        /// other than the current one is chosen. The mode is written first because NonRenLocalModCh
        /// reads only column 0. The duration changes only once the project passes, followed by
        /// rescheduling from this position. On a conflict the old mode returns and the result is
        /// false, as it is for single-mode activities.
        /// </summary>
        internal bool ManipuloModetBool(int z)
        {
            int pozi = z;
            z = vAct[z];
            if (problemiObj.precedenceRelationsPrSuc[z][1] > 1)
            {
                ArrayList aktivitet1 = new ArrayList();
                ArrayList mod1 = new ArrayList();
                int PRoj = Rezultati.actThjeshtimi[z, 0];
                aktivitet1.Add(PRoj);

                int mode_size_x = problemiObj.precedenceRelationsPrSuc[z][1];
                int Orz = 0;

                int[,] mod_x = problemiObj.DicT[z];
                int origmod = rendAct[z, 0];

                for (int i = 0; i < mode_size_x; i++)
                {
                    if (!(origmod == mod_x[i, 0]))
                        mod1.Add(mod_x[i, 0]);
                }

                int newMode = rand.Next(0, mod1.Count);

                newMode = (int)mod1[newMode];

                rendAct[z, 0] = newMode;
                while (Orz < mode_size_x)
                {
                    if (mod_x[Orz, 0] == newMode)
                    {
                        varConflict.Clear();
                        NonRenLocalModCh(aktivitet1);
                        if (varConflict.Count > 0)
                        {
                            rendAct[z, 0] = origmod;
                            return false;
                        }

                        else
                        {
                            rendAct[z, 1] = mod_x[Orz, 1];
                            Scheduler(pozi);
                            return true;
                        }

                    }

                    Orz++;

                }
            }
            return false;
        }
        /// <summary>
        /// Starts with a CloneSeq at a random position, keeping it if it lowers deltaF. It then
        /// spends one second on four-activity mode searches inside the quarter chosen by y, with
        /// the same ranges as _InitTMC.
        /// </summary>
        internal void _MinConFMC(int y)
        {
            int stn;
            int min = 0;
            int mks = NrAct;

            int deltaF1 = Int32.MaxValue;
            int poz = rand.Next(0, NrAct);
            CloneSeq(poz);
            int dltF1 = Funksioni_ObjFinal();
            if (dltF1 < deltaF)
            {
                deltaF = dltF1;
                Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
            }
            int mns = NrAct / 4;
            switch (y)
            {
                case 1:
                    min = 0;
                    mks = mns;
                    break;
                case 2:
                    min = mns - 1;
                    mks = 2 * mns;
                    break;
                case 3:
                    min = 2 * mns - 1;
                    mks = 3 * mns;
                    break;
                case 4:
                    min = 3 * mns - 1;
                    mks = 4 * mns;
                    break;
            }
            DateTime fillimi = DateTime.Now;
            DateTime mbarimi3 = fillimi.AddMilliseconds(1000);
            while (DateTime.Now < mbarimi3)
            {
                stn = rand.Next(min, mks);

                while (Rezultati.IsT(vAct[stn]))
                    stn = rand.Next(min, mks);
                if (MinConFMC(stn, ref deltaF1))
                {
                    if (deltaF1 < deltaF)
                    {
                        deltaF = deltaF1;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                    }
                }

            }



        }
        /// <summary>
        /// Exhaustive mode search over the four activities at positions starti to starti + 3. Every
        /// combination whose projects pass the nonrenewable check is rescheduled from starti and
        /// scored. The cost is the product of the mode counts: 3 * 2 * 2 * 3 means 36 schedules.
        /// The current combination is included, so true means strictly better than dtf. With fewer
        /// than four positions left, it returns false at once.
        /// </summary>
        internal bool MinConFMC(int starti, ref int dtf)
        {
            ArrayList Pergjexuar = new ArrayList();

            int FtKomp = dtf;
            int[,] origTime = new int[NrAct, 3];
            int[,] bestTime = new int[NrAct, 3];
            bool Gjetjadobre = false;
            if (NrAct - starti >= 4)
            {
                Buffer.BlockCopy(rendAct, 0, origTime, 0, rendAct.Length * sizeof(Int32));
                int z5 = starti;
                int z = vAct[z5];
                int z6 = starti + 1;
                int z1 = vAct[z6];
                int z7 = starti + 2;
                int z2 = vAct[z7];
                int z8 = starti + 3;
                int z3 = vAct[z8];
                // Four consecutive positions, so the minimum is starti itself.
                starti = Math.Min(Math.Min(z5, z6), Math.Min(z7, z8));

                int PRoj = Rezultati.actThjeshtimi[z, 0];
                int PRoj1 = Rezultati.actThjeshtimi[z1, 0];
                int PRoj2 = Rezultati.actThjeshtimi[z2, 0];
                int PRoj3 = Rezultati.actThjeshtimi[z3, 0];
                ArrayList aktivitet1 = new ArrayList();
                aktivitet1.Add(PRoj);
                if (!(aktivitet1.Contains(PRoj1)))
                    aktivitet1.Add(PRoj1);
                if (!(aktivitet1.Contains(PRoj2)))
                    aktivitet1.Add(PRoj2);
                if (!(aktivitet1.Contains(PRoj3)))
                    aktivitet1.Add(PRoj3);
                int mode_size_z = 0;
                int mode_size_z1 = 0;
                int mode_size_z2 = 0;
                int mode_size_z3 = 0;
                mode_size_z = problemiObj.precedenceRelationsPrSuc[z][1];
                mode_size_z1 = problemiObj.precedenceRelationsPrSuc[z1][1];
                mode_size_z2 = problemiObj.precedenceRelationsPrSuc[z2][1];
                mode_size_z3 = problemiObj.precedenceRelationsPrSuc[z3][1];
                int krejt = 0;
                int krejt1 = 0; int krejt2 = 0; int krejt3 = 0;
                int[,] mod_z = problemiObj.DicT[z];
                int[,] mod_z1 = problemiObj.DicT[z1];
                int[,] mod_z2 = problemiObj.DicT[z2];
                int[,] mod_z3 = problemiObj.DicT[z3];
                while (krejt < mode_size_z)
                {
                    rendAct[vAct[z5], 0] = mod_z[krejt, 0];
                    rendAct[vAct[z5], 1] = mod_z[krejt, 1];

                    krejt1 = 0;
                    while (krejt1 < mode_size_z1)
                    {
                        rendAct[vAct[z6], 0] = mod_z1[krejt1, 0];
                        rendAct[vAct[z6], 1] = mod_z1[krejt1, 1];
                        krejt2 = 0;
                        while (krejt2 < mode_size_z2)
                        {
                            rendAct[vAct[z7], 0] = mod_z2[krejt2, 0];
                            rendAct[vAct[z7], 1] = mod_z2[krejt2, 1];

                            krejt3 = 0;
                            while (krejt3 < mode_size_z3)
                            {

                                rendAct[vAct[z8], 0] = mod_z3[krejt3, 0];
                                rendAct[vAct[z8], 1] = mod_z3[krejt3, 1];
                                varConflict.Clear();
                                NonRenLocalModCh(aktivitet1);
                                if (varConflict.Count == 0)
                                {

                                    Scheduler(starti);
                                    int nj = Funksioni_ObjFinal();
                                    if (nj < FtKomp)
                                    {
                                        FtKomp = nj;
                                        Gjetjadobre = true;
                                        Buffer.BlockCopy(rendAct, 0, bestTime, 0, rendAct.Length * sizeof(Int32));

                                    }
                                }
                                krejt3++;
                            }
                            krejt2++;
                        }
                        krejt1++;
                    }
                    krejt++;

                }

                if (Gjetjadobre)
                {
                    rendAct = bestTime;
                    dtf = FtKomp;
                    return true;
                }
                else
                {
                    rendAct = origTime;
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// Serial schedule generation from position poz; positions before poz keep their start
        /// times. Each activity starts no earlier than the latest predecessor finish (start +
        /// duration), or its project's column 2 start if it has none. Zero-duration activities are
        /// placed there directly. For others, every time unit the activity would occupy is checked
        /// for renewable capacity against activities at positions up to i running then. On an
        /// overrun, the start jumps to the earliest finish among them and the check repeats.
        /// </summary>
        internal void Scheduler(int poz)
        {
            for (int i = poz; i < NrAct; i++)
            {
                int max = -1;
                int TF;
                int ParFil = 3;
                int zgjedhur;
                int PSen = problemiObj.precedenceRelationsPrPre[vAct[i]].Length;

                while (ParFil < PSen)
                {
                    zgjedhur = problemiObj.precedenceRelationsPrPre[vAct[i]][ParFil];
                    TF = rendAct[zgjedhur, 2] + rendAct[zgjedhur, 1];
                    if (TF > max)
                    {
                        max = TF;
                    }
                    ParFil++;
                }
                if (max == -1)
                    max = problemiObj.projectInfoPr[Rezultati.actThjeshtimi[vAct[i], 0], 2];

                // The tentative start is written first so the activity itself counts as running in
                // the capacity check.
                rendAct[vAct[i], 2] = max;
                int QSan = max;
                int zbuli = 0;
                int konflFil;
                bool kushti = false;
                bool kushti1 = false;
                ArrayList aktivitet1 = new ArrayList();

                while (!kushti)
                {

                    if (rendAct[vAct[i], 1] == 0) // nese aktiviteti eshte aktivitet me kohe zero pra start & finish, gjejme mundesine me te fundit qe ky aktivitet te kryhej
                    {
                        rendAct[vAct[i], 2] = QSan;
                        kushti = true;
                    }
                    else
                    {
                        bool Gjejanje = false;
                        for (int l = QSan; l < QSan + rendAct[vAct[i], 1]; l++)
                        {
                            int konflMaks = 10000;
                            aktivitet1.Clear();
                            // Only positions up to i are checked; later ones get their times in
                            // later iterations. zbuli marks the first position found running or
                            // starting after l, and later time units and retries scan from there,
                            // so earlier positions are not revisited.
                            for (int s = zbuli; s <= i; s++)
                            {
                                if (rendAct[vAct[s], 2] <= l && (rendAct[vAct[s], 2] + rendAct[vAct[s], 1]) > l)
                                {
                                    if (!(Gjejanje))
                                    {
                                        zbuli = s;
                                        Gjejanje = true;
                                    }
                                    konflFil = rendAct[vAct[s], 2] + rendAct[vAct[s], 1];
                                    if (!(aktivitet1.Contains(s)))
                                    {
                                        if (konflFil < konflMaks)
                                            konflMaks = konflFil;
                                        aktivitet1.Add(s);
                                    }
                                }
                                else
                                    if (rendAct[vAct[s], 2] > l)
                                {
                                    if (!(Gjejanje))
                                    {
                                        zbuli = s;
                                        Gjejanje = true;
                                    }
                                }
                            }
                            if (aktivitet1.Count > 0)
                            {
                                varConflict.Clear();
                                KtheVarNeKonfliktRenLocl(aktivitet1);
                                if (varConflict.Count > 0)
                                {
                                    // Every counted activity runs past l, and l ≥ QSan, so the new
                                    // start is strictly later and the retry loop advances.
                                    // Example: start 5, duration 3, an overrun at time 6 where the
                                    // earliest running activity ends at 8 sets QSan to 7, and the
                                    // increment below makes it 8.
                                    QSan = konflMaks - 1;
                                    kushti1 = true;
                                    break;
                                }
                            }
                        }
                        // With no overrun, the increment is undone by storing QSan − 1, the start
                        // that was checked.
                        QSan++;
                        if (!(kushti1))
                        {
                            kushti = true;
                            rendAct[vAct[i], 2] = QSan - 1;
                        }
                        else
                        {
                            rendAct[vAct[i], 2] = QSan;
                            kushti1 = false;
                        }
                    }
                }

            }

        }
        /// <summary>
        /// Binary search over the last column of aModRes, rows 0 to AModLen1 − 1, which must be
        /// sorted ascending, for project id pr. It then steps back to the first row holding pr. If
        /// the loop ends without landing on pr, maxBS is taken when it matches, otherwise vel.
        /// </summary>
        internal int KtheIndeksBSPr(int pr)
        {
            int Mksm1 = Rezultati.AModLen1 - 1;
            int Mksm = Rezultati.AModLen2 - 1;
            int maxBS = 0;

            int vel = Mksm1;
            int middle = -1;
            while (maxBS < vel - 1)
            {
                middle = (maxBS + vel) / 2;
                if (pr < problemiObj.aModRes[middle, Mksm])
                    vel = middle;
                else
                    if (pr > problemiObj.aModRes[middle, Mksm])
                    maxBS = middle;
                else
                    break;
            }

            if (pr != problemiObj.aModRes[middle, Mksm])
            {
                if (pr == problemiObj.aModRes[maxBS, Mksm])
                    middle = maxBS;
                else
                    middle = vel;


            }
            if (middle > 0)
            {
                while (problemiObj.aModRes[middle, Mksm] == problemiObj.aModRes[middle - 1, Mksm])
                {
                    middle--;
                    if (middle <= 0)
                    {
                        middle = 0;
                        break;
                    }



                }
            }

            return middle;
        }
        /// <summary>
        /// Returns the position of activity acT in vAct, or −1 if absent. Ids below half the count
        /// are searched from the front, others from the back; either way the first match from that
        /// end is returned.
        /// </summary>
        private int ActIndk(int acT)
        {
            if (acT < (NrAct / 2))
            {
                for (int i = 0; i < NrAct; i++)
                {
                    if (vAct[i] == acT)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = NrAct - 1; i >= 0; i--)
                {
                    if (vAct[i] == acT)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Tries moving the activity at actPoz leftwards to each position between its nearest
        /// earlier predecessor and actPoz − 1. Each trial swaps it into place; the activity
        /// displaced to actPoz is swapped further with any later entry that is its successor. The
        /// schedule is then rebuilt from the trial position and scored. Both arrays are restored
        /// after each trial, and the best result strictly below dltF is installed by reference.
        /// Needs actPoz ≥ 2 and at least two candidate positions.
        /// </summary>
        public bool MinConSJL(int actPoz, ref int dltF)
        {
            int[,] rendTemp = new int[NrAct, 3];
            int[] renditTemp = new int[NrAct];
            int tn = vAct[actPoz];

            int para = actPoz - 1;
            int mk = dltF;

            if (para > 0)
            {

                Buffer.BlockCopy(rendAct, 0, rendTemp, 0, rendAct.Length * sizeof(Int32));
                Buffer.BlockCopy(vAct, 0, renditTemp, 0, vAct.Length * sizeof(Int32));

                while (!(EshteParaardhesNeSeq(tn, vAct[para])))
                {


                    para--;
                    if (para < 0)
                    {
                        break;
                    }
                }
                // Example: actPoz 8 with a predecessor at 4 gives para 5 and trials at 5, 6 and 7.
                // With no predecessor, the scan stops at −1 and para becomes 0.
                para++;
                bool kushti = false;
                int[,] zgjidhjaMe = new int[NrAct, 3];
                int[] renditjaMme = new int[NrAct];
                if (para < (actPoz - 1))
                {
                    for (int l = para; l < actPoz; l++)
                    {
                        int temp = vAct[actPoz];
                        vAct[actPoz] = vAct[l];
                        vAct[l] = temp;
                        int n = l + 1;
                        for (int i = n; i < actPoz; i++)
                        {
                            if (EshtePasardhesNeSeq(vAct[actPoz], vAct[i]))
                            {
                                int temp1 = vAct[i]; vAct[i] = vAct[actPoz]; vAct[actPoz] = temp1;
                            }
                        }
                        Scheduler(l);
                        int deltaF1 = Funksioni_ObjFinal();
                        if (deltaF1 < mk)
                        {
                            mk = deltaF1;
                            kushti = true;
                            Buffer.BlockCopy(rendAct, 0, zgjidhjaMe, 0, rendAct.Length * sizeof(Int32));
                            Buffer.BlockCopy(vAct, 0, renditjaMme, 0, vAct.Length * sizeof(Int32));
                        }
                        Buffer.BlockCopy(rendTemp, 0, rendAct, 0, rendTemp.Length * sizeof(Int32));
                        Buffer.BlockCopy(renditTemp, 0, vAct, 0, renditTemp.Length * sizeof(Int32));
                    }
                    if (kushti)
                    {
                        rendAct = zgjidhjaMe;
                        vAct = renditjaMme;
                        dltF = mk;
                        return true;
                    }
                    else
                    {
                        rendAct = rendTemp;
                        vAct = renditTemp;

                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Mirror of MinConSJL that moves the activity rightwards, up to the position before its
        /// nearest later successor. Displaced activities are swapped back past any of their
        /// predecessors, and each trial reschedules from actPoz.
        /// </summary>
        public bool MinConSJR(int actPoz, ref int dltF)
        {
            int[,] rendTemp = new int[NrAct, 3];
            int[] renditTemp = new int[NrAct];
            int tn = vAct[actPoz];
            int para = actPoz + 1;
            int mk = dltF;

            if (para < NrAct)
            {

                Buffer.BlockCopy(rendAct, 0, rendTemp, 0, rendAct.Length * sizeof(Int32));
                Buffer.BlockCopy(vAct, 0, renditTemp, 0, vAct.Length * sizeof(Int32));


                while (!(EshtePasardhesNeSeq(tn, vAct[para])))
                {

                    para++;
                    if (para >= NrAct)
                    {
                        break;
                    }
                }
                // Example: actPoz 3 with a successor at 8 gives para 7 and trials at 7, 6, 5 and
                // 4. With no successor, para becomes NrAct − 1.
                para--;
                bool kushti = false;

                int[,] zgjidhjaMe = new int[NrAct, 3];
                int[] renditjaMme = new int[NrAct];
                if (para > actPoz + 1)
                {

                    for (int l = para; l > actPoz; l--)
                    {
                        int temp = vAct[actPoz];
                        vAct[actPoz] = vAct[l];
                        vAct[l] = temp;
                        int n = l - 1;
                        for (int i = n; i > actPoz; i--)
                        {
                            if (EshteParaardhesNeSeq(vAct[actPoz], vAct[i]))
                            {
                                int temp1 = vAct[i]; vAct[i] = vAct[actPoz]; vAct[actPoz] = temp1;
                            }
                        }
                        Scheduler(actPoz);
                        int deltaF1 = Funksioni_ObjFinal();
                        if (deltaF1 < mk)
                        {
                            mk = deltaF1;
                            kushti = true;
                            Buffer.BlockCopy(rendAct, 0, zgjidhjaMe, 0, rendAct.Length * sizeof(Int32));
                            Buffer.BlockCopy(vAct, 0, renditjaMme, 0, vAct.Length * sizeof(Int32));
                        }
                        Buffer.BlockCopy(rendTemp, 0, rendAct, 0, rendTemp.Length * sizeof(Int32));
                        Buffer.BlockCopy(renditTemp, 0, vAct, 0, renditTemp.Length * sizeof(Int32));
                    }
                    if (kushti)
                    {
                        rendAct = zgjidhjaMe;
                        vAct = renditjaMme;
                        dltF = mk;
                        return true;
                    }
                    else
                    {
                        rendAct = rendTemp;
                        vAct = renditTemp;
                        return false;
                    }
                }
            }
            return false;


        }

        /// <summary>
        /// Same loop as _MinConSJL, but the drawn activity must have successors and only a strict
        /// improvement on deltaF is stored.
        /// </summary>
        internal void _MinConSJR()
        {
            int mk = Int32.MaxValue;
            int stn;
            bool kushti = true;
            DateTime fillimi = DateTime.Now;
            DateTime mbarimi1 = fillimi.AddMilliseconds(1000);
            DateTime mbarimi3 = fillimi.AddMilliseconds(3000);
            while ((kushti || DateTime.Now < mbarimi1) && DateTime.Now < mbarimi3)
            {
                kushti = false;
                stn = rand.Next(0, NrAct);
                int reld = problemiObj.precedenceRelationsPrSuc[vAct[stn]].Length - 3;
                while (reld == 0 || Rezultati.IsTD(vAct[stn],  Rezultati.seqTabuListLen, Rezultati.dcTN2))
                {
                    stn = rand.Next(0,NrAct);
                    reld = problemiObj.precedenceRelationsPrSuc[vAct[stn]].Length - 3;
                }
                if (MinConSJR(stn, ref mk))
                {
                    if (mk < deltaF)
                    {
                        deltaF = mk;
                        Buffer.BlockCopy(vAct, 0, varguActMM, 0, vAct.Length * sizeof(Int32));
                        Buffer.BlockCopy(rendAct, 0, zgjidhjaMeeMire, 0, rendAct.Length * sizeof(Int32));
                        kushti = true;
                    }
                }

            }

        }
        /// <summary>
        /// Caps the number of mode changes at a tenth of the activity count: 60 activities and a
        /// threshold of 9 give 6. Below 10 activities the cap is 0 and nothing changes.
        /// </summary>
        internal void Perturbate(int pertSizeThreshold)
        {

            int shum = NrAct / 10;
            if (pertSizeThreshold > shum)
            {
                pertSizeThreshold = shum;
            }
            PerturbimiModeve(pertSizeThreshold);

        }
    }
}
