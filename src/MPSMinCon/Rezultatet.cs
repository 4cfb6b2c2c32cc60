using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace MPSMinCon
{
    /// <summary>
    /// Global state shared by the four Solution threads. Most fields are written between joins by
    /// the coordinating thread and read by all.
    /// </summary>
    internal static class Rezultati
    {
        #region Fields. Objekti globale për ti thirrur.

        /// <summary>
        /// Best objective found so far; int.MaxValue means none yet. Only a strictly lower value
        /// replaces it.
        /// </summary>
        public static int deltaF = int.MaxValue; //delta Fi (deltaF) merret si maximum i mundshem. Vlera e deltaF shtypet ne riga komandimi.
        public static int[,] rezultati, rezultatiPerfundimtar;
        internal static int[,] actThjeshtimi, fillFundProjekteve;
        internal static int[] renditjaMM;
        internal static int OpExecTime;
        /// <summary>
        /// Set in the Solution constructor to 30% and 20% of NrAct.
        /// </summary>
        internal static int modesTabuListLen, seqTabuListLen; //gjatësia tabu e listës së të gjithë modeve dhe atyre të renditjeve
        internal static int nrSec; //numri i sekondave pritës ku do të jetë aktiv programi.
        internal static DateTime stDt, initDt, altDt;
        internal static int Starti; //gjatësia mes fillimit dhe mbarimit të aktivitetit me minimumin kohëzgjatje. 
        internal static string str1, str;
        internal static bool MMLib = false; //variabël për të kujtuar se në cilën bibliotekë jemi duke i të kërkuar të dhënat.
        internal static string path;
        internal static bool Over = false; //variabël për të mbaruar programin.
        internal static bool[][] precRelationsPrPre; //tabelë që ruan relaacionet për çdo pro-vart
        internal static int[] projFill;
        internal static int[] vDct = new int[2];
        internal static object thisLock = new object(); //objekt për thirjen e trigut IsTD dhe IsT
        /// <summary>
        /// Slots used by IsT.
        /// </summary>
        internal static int[] VT = new int[6];  //vendi i parë do t'i ruajë aktivitetët e fundit lëvizjt me infeasibilitet.
        
        internal static int AModLen1;  //gjatesia e rransgut të parë të tabelës AModes
        internal static int AModLen2; //gjatesia e rransgut të dytë të tabelës AModes
        internal static int AThjLen1; //gjatësia e shtyllës së parë të tabelës AThjeshtimi   
        internal static int AThjLen2; //gjatesia e shtyllës së dytë të tabelës AThjeshtimi
        
        internal static Dictionary<int, int> dcTN1 = new Dictionary<int, int>(); 
        internal static Dictionary<int, int> dcTN2 = new Dictionary<int, int>();

        internal static Func<StreamReader, int, int> SolveType; //metoda e zgjedhur e zgjidhjes (1 optimale, 2 heuristike)
        internal static string timeWS; //fleta e kohëve të ekzekutimit
        internal static int NrRend, nrOptimal, nrFeasible; //numëruesit e instancave pr6

        #endregion

        #region Metoda për të saktësuar anëtarët tabuja të rasteve perfeksionimit

        /// <summary>
        /// Uses a dictionary as a bounded tabu list. Returns true when acTs is already present.
        /// Otherwise it records acTs and returns false, so an activity is allowed once and then
        /// stays tabu until it is evicted. When Count exceeds dimTabu, the first key the dictionary
        /// enumerates is removed before the add.
        /// </summary>
        internal static bool IsTD(int acTs, int dimTabu, Dictionary<int, int> dcT)
        {//variabla dcT trajton gatësine e dcT1 nëse dcT ndeshet me një modalitet të nderprerë, respektivisht gatësingë dcT2.
         //variabla dimTable ben dallimin se cila tabelë trajton derisa shkruan aktivitetet e nderpreta të modaliteteve.
            bool ePermban;
            // The lookup and the insert take the lock separately, so two threads can both find a
            // key absent. The empty catch absorbs the duplicate-key exception that Add throws in
            // that case.
            lock (thisLock)
                ePermban = dcT.ContainsKey(acTs);
            if (ePermban)
            {
                return true;
            }
            else
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(thisLock, ref lockTaken);

                    //futja në listën tabu
                    //Nje thread arrin të kryejë veprimet veçmas nga thread të tjerë.
                    //Objektet që hyjne ne fjalorin dcT1 dhe dcT2, respektivisht dcT merren njehere ne te njejtin cast.

                    try
                    {
                        //nëse e kalon gjatesine e caktuar fshin elementin e parë të kësaj liste
                        if (dcT.Count > dimTabu)
                            dcT.Remove(dcT.Keys.First());

                        dcT.Add(acTs, 0);
                    }
                    catch
                    { }
                }

                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(thisLock);
                }

                return false;
            }
        }

        #endregion

        #region Metoda për të saktësuar anëtarët tabuja të rasteve të fillimit të zgjidhjes 

        /// <summary>
        /// Recency list held in the six slots of VT, under thisLock. A new act is placed in slot 0
        /// and older entries move one slot right, dropping the oldest. Only the first five slots
        /// are compared. On a match, the entries moved during the scan are shifted back and true is
        /// returned.
        /// </summary>
        internal static bool IsT(int act)
        {//kjo metodë vetëm thirret tek metoda Perturbate dhe ruan aktivitetët e lëvizizur pas mosnjijes së të kushtit të përparimit.

            lock (thisLock)
            {
                int tabuLength = VT.Length;
                for (int i = tabuLength - 2; i >= 0; --i)
                {
                    if (act == VT[i])
                    {
                        for (int j = i + 1; j < tabuLength - 1; j++)
                        {
                            VT[j] = VT[j + 1];
                        }
                        return true;
                    }
                    VT[i + 1] = VT[i];
                }

                VT[0] = act;

                return false;
            }
        }

        #endregion
        
        #region Metoda për të gjetur startin

        /// <summary>
        /// Returns the earliest column-2 value of projectInfoPr over all projects, and stores each
        /// project's value from index 1 onward in projFill.
        /// </summary>
        internal static int GjejStartin(Problemi problemiObj)
        {
            int start = problemiObj.projectInfoPr[0, 2];
            int noProjects = problemiObj.noProjects;
            for (int i = 1; i < noProjects; i++)
            {
                projFill[i] = problemiObj.projectInfoPr[i, 2];
                if (start > projFill[i])
                    start = projFill[i];
            }
            return start;
        }

        #endregion

        #region Metoda për të kopjuar rezultatet e serisë birrore

        /// <summary>
        /// Copies v1.Length ints, and Buffer.BlockCopy counts in bytes, hence sizeof(Int32). v2
        /// must hold at least as many elements.
        /// </summary>
        public static void Kopjo(int[,] v1, int[,] v2) => Buffer.BlockCopy(v1, 0, v2, 0, v1.Length * sizeof(Int32));

        #endregion

        #region Kriteri i Aksitimit 

        /// <summary>
        /// Unconditional variant. It publishes solution indks as the shared result even when it is
        /// worse than deltaF, then resets all solutions to it. rezultatiPerfundimtar and deltaF
        /// change only when maksi is lower.
        /// </summary>
        public static void AcceptanceCriterion(int indks, Solution[] solObj, int maksi)
        {
            var threadPoolSz = solObj.Length;
            var threadMapping = new Thread[threadPoolSz];

            // Both publish calls must finish before the copy threads start, because those threads
            // read rezultati and renditjaMM.
            solObj[indks].KtheZgjidhjeZMMtoRez();
            solObj[indks].KtheRenditjeMM();

            if (maksi < deltaF)
            {
                Kopjo(rezultati, rezultatiPerfundimtar);
                deltaF = maksi;
            }

            // All start-time copies are joined before any sequence copy starts.
            for(var i = 0; i < threadPoolSz; ++i)
            {
                var x = i;
                threadMapping[i] = new Thread(() => solObj[x].KtheZgjidhjeReztoRACT());
                threadMapping[i].Start();
            }

            for (var i = 0; i < threadPoolSz; ++i)
            {
                threadMapping[i].Join();
            }

            for (var i = 0; i < threadPoolSz; ++i)
            {
                var x = i;
                threadMapping[i] = new Thread(() => solObj[x].KtheRenditjetoRACT());
                threadMapping[i].Start();
            }

            for (var i = 0; i < threadPoolSz; ++i)
            {
                threadMapping[i].Join();
            }
        }

        /// <summary>
        /// Conditional variant, which returns true only when maksi &lt; deltaF. On success
        /// nrPermiresime is set to 1, which resets the caller's perturbation size. On failure every
        /// solution restores its own best copy and nrPermiresime is left as it was.
        /// </summary>
        public static bool AcceptanceCriterion(int maksi, int indks, ref bool KaPermiresime, ref int nrPermiresime, Solution[] solObj)
        {
            var threadPoolSz = solObj.Length;
            var threadMapping = new Thread[threadPoolSz];      

            if (maksi < deltaF)
            {
                solObj[indks].KtheZgjidhjeZMMtoRez();
                solObj[indks].KtheRenditjeMM();

                KaPermiresime = true;
                Kopjo(rezultati, rezultatiPerfundimtar);
                deltaF = maksi;

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    var x = i;
                    threadMapping[i] = new Thread(() => solObj[x].KtheZgjidhjeReztoRACT());
                    threadMapping[i].Start();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    var x = i;
                    threadMapping[i] = new Thread(() => solObj[x].KtheRenditjetoRACT());
                    threadMapping[i].Start();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }
                nrPermiresime = 1;
            }
            else
            {
                KaPermiresime = false;
                for (var i = 0; i < threadPoolSz; ++i)
                {
                    var x = i;
                    threadMapping[i] = new Thread(() => solObj[x].KtheZgjidhjeZMMtoRACT());
                    threadMapping[i].Start();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }
                for (var i = 0; i < threadPoolSz; ++i)
                {
                    var x = i;
                    threadMapping[i] = new Thread(() => solObj[x].KtheRenditjeMMtoRend());
                    threadMapping[i].Start();
                }

                for (var i = 0; i < threadPoolSz; ++i)
                {
                    threadMapping[i].Join();
                }
            }

            return KaPermiresime;

        }
       
        #endregion

        #region Metoda për të shtypur zgjidhje korrekte

        /// <summary>
        /// Rewrites &lt;emrstr&gt;_SolutionFile.txt from rezultatiPerfundimtar, one line per
        /// actThjeshtimi row. Column 1 and the mode are written minus 1. Any old file is deleted
        /// first, and then the file is opened in append mode once per line.
        /// </summary>
        internal static void ShkruajNeFile(string emrstr)
        {
            string inpFile = Path.Combine(str, emrstr + "_SolutionFile.txt");

            if (File.Exists(inpFile))
                File.Delete(inpFile);
            string emriFilit;
            for (int i = 0; i < actThjeshtimi.GetLength(0); i++)
            {
                emriFilit = actThjeshtimi[i, 0] + " " + (actThjeshtimi[i, 1] - 1) + " " +  (rezultatiPerfundimtar[i,0]-1) + " " + rezultatiPerfundimtar[i, 2];

                using (StreamWriter outputFile = new StreamWriter(inpFile, true))
                    outputFile.WriteLine(emriFilit);
            }

        }

        /// <summary>
        /// Same as ShkruajNeFile but in the PSP line layout: column 1 of actThjeshtimi, then the
        /// start time, then the mode, with no minus-1 shift.
        /// </summary>
        internal static void ShkruajNeFilePSP(string emrstr)
        {
            string inpFile = Path.Combine(str, emrstr + "_SolutionFile.txt");

            if (File.Exists(inpFile))
                File.Delete(inpFile);
            string emriFilit;
            for (int i = 0; i < actThjeshtimi.GetLength(0); i++)
            {
                emriFilit = actThjeshtimi[i,1] + " " +  rezultatiPerfundimtar[i, 2] + " " + rezultatiPerfundimtar[i, 0];

                using (StreamWriter outputFile = new StreamWriter(inpFile, true))
                    outputFile.WriteLine(emriFilit);
            }

        }

        /// <summary>
        /// Writes the header only when the file is new, then appends one row of values.
        /// </summary>
        internal static void ShkruajParamNeFile(int length, int totIteracioneve, int pertSize, int TPDTms)
        {
            const string tabuSizPar = "T-list length";
            const string iterNoPar = "no Iter";
            const string pertSizPar = "Pert size";
            const string TMSPar = "TPD_TMS";
            string temp = @"C:\Users\tester\Desktop\TstOut.txt";

            if (!File.Exists(temp))
            {
                using (StreamWriter outputFile = File.CreateText(temp))
                    outputFile.WriteLine("{0, -16} {1,-16} {2, -16} {3, -16}", tabuSizPar, iterNoPar, pertSizPar, TMSPar);
            }

            using (StreamWriter outputFile = File.AppendText(temp))
            {
                outputFile.WriteLine("{0, -16} {1,-16} {2, -16} {3, -16}", length, totIteracioneve, pertSize, TPDTms);
            }

        }

        #endregion

        #region Fleta e kohëve dhe numëruesit

        /// <summary>
        /// A null fleta means TimeWS.txt under str. The header is written only when the file does
        /// not exist yet. Returns the path that was used.
        /// </summary>
        internal static string RaportTeRegjeve(string fleta)
        {
            fleta = fleta ?? Path.Combine(str, "TimeWS.txt");
            if (!File.Exists(fleta))
            {
                using (StreamWriter outputFile = File.CreateText(fleta))
                    outputFile.WriteLine("{0, -16} {1, -16} {2, -16} {3, -16}", "Instance", "TPD_TMS", "Result", "Seconds");
            }
            return fleta;
        }

        internal static void ShtoNrRend() => NrRend++;

        #endregion

        internal static void InicDimens()
        {
            AThjLen1 = actThjeshtimi.GetLength(0);
            AThjLen2 = actThjeshtimi.GetLength(1);
        }

        /// <summary>
        /// Returns the lowest deltaF among the solutions and its index; ties go to the lowest
        /// index. For example, {7,5,5,9} gives maksi 5 and indks 1.
        /// </summary>
        internal static void KtheMax(out int maksi, out int indks, Solution[] solObj)
        {

            var vlera = solObj[0].deltaF;
            var t = 0;

            for(var i = 1; i < solObj.Length; ++i)
            {
                if (vlera > solObj[i].deltaF)
                {
                    t = i;
                    vlera = solObj[i].deltaF;
                }
            }

            maksi = vlera;
            indks = t;
        }

        /// <summary>
        /// Sets every solution's deltaF to int.MaxValue, so the next value any of them records is
        /// accepted.
        /// </summary>
        internal static void Reseto(Solution[] solObj)
        {
            for(var i = 0; i < solObj.Length; ++i)
            {
                solObj[i].deltaF = int.MaxValue;
            }
        }
    }
}
