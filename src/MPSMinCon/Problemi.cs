using System;
using System.Collections;
using System.Collections.Generic;


/**
 * Problemi class handles reading and processing the dataset.
 * Reading the relevant data of a project (robust instances), a set of projects (big instances) or one PSP instance.
 * Project (robust dataset) processing includes reducing the number of modes by eliminating the infeasible ones
 * and setting a limit on the number of project modes and PSP activities.
 * It stores the relevant data of the entire set of projects in its instance.
 * */
namespace MPSMinCon
{
    /// <summary>
    /// This merges all projects into one instance. Activities are numbered consecutively in project
    /// order, all modes go into one matrix, and modes that exceed a local capacity are removed.
    /// </summary>
    internal class Problemi
    {
        #region  Fusha
        #region psp data
        /// <summary>
        /// Each row holds: [0] global activity index, [1] mode count (lowered for removed modes),
        /// and from [3] on the global successor indices.
        /// </summary>
        internal int[][] precedenceRelationsPrSuc;
        internal int[][] precedenceRelationsPrPre;
        private int[] varguNdihmesNoAct;

        /// <summary>
        /// Holds only the kept mode rows: the columns of actModResPr plus the project number last.
        /// </summary>
        internal int[,] aModRes;
        private int[,] actModResPr;
        #endregion

        #region project related data
        internal int[,] localResources;
        internal int[] globalResources;
        internal int[,] projectInfoPr;
        private int[] horizonPr;
        #endregion
        #region new
        internal int[,] actFillFunProjaMod;
        #endregion
        #region other data
        private ArrayList ListaProj = new ArrayList();
        internal int noProjects;
        internal int noResourcesTotal;
        internal int noActivitiesTotal = 0;
        internal int totalModesPr = 0;
        #endregion
        #region temp data

        /// <summary>
        /// Maps each global activity index to its kept modes, without the activity column.
        /// </summary>
        internal Dictionary<int, int[,]> DicT = new Dictionary<int, int[,]>();
        internal Dictionary<long, int[]> DicTaModes = new Dictionary<long, int[]>();

        #endregion
        #endregion

        public Problemi(System.IO.StreamReader file1)
        {

            LexoFileGlobal(file1);

            // All project data has been merged into the global arrays, so the per-project objects
            // are dropped.
            ListaProj.Clear();
            // number of project modes
            aModRes = new int[actModResPr.GetLength(0) - KtheNrModetInfeasible(), actModResPr.GetLength(1) + 1];

            // This must run after KtheNrModetInfeasible. It skips rows flagged -1 and sizes tables
            // from the lowered mode counts. aModRes already excludes those rows and has one extra
            // column for the project number.
            EkzekutoHeqjenMOdeveInfeas();
            Rezultati.AModLen1 = aModRes.GetLength(0);
            Rezultati.AModLen2 = aModRes.GetLength(1);

            Rezultati.InicDimens();
        }

        /// <summary>
        /// Reads the relevant data of a set of projects.
        /// </summary>
        /// <param name="file"></param>
        private void LexoFileGlobal(System.IO.StreamReader file)
        {
            string rreshti;
            int vlere;
            if (!Rezultati.MMLib)
            {
                #region  Robust/Big dataset
                // Each pass expects this layout: a project-count line, then three lines per
                // project (first-activity index, global-resource index, project file name relative
                // to Rezultati.str), then a resource-count line and a line of global capacities.
                // If the count line does not parse, the previous noProjects is kept.
                while ((rreshti = file.ReadLine()) != null)
                {

                    #region  Reads the number of projects
                    if (int.TryParse(rreshti, out vlere))
                    {
                        noProjects = vlere;
                    }
                    projectInfoPr = new int[noProjects, 8]; // project number, number of activities, index of first activity, index of last activity, number of resources, index of global resource, number of renewable resources, number of non renewable resources
                    horizonPr = new int[noProjects];
                    
                    #endregion
                    #region  Reads the project related information, reads the reources and adds the activities in a list. Stores in projectInfoPr
                    for (int i = 0; i < noProjects; i++)
                    {
                        projectInfoPr[i, 0] = i;
                        rreshti = file.ReadLine(); // Reads the index of the first activity
                        if (int.TryParse(rreshti, out vlere))
                        {
                            projectInfoPr[i, 2] = vlere;
                        }

                        rreshti = file.ReadLine(); // Reads the index of the global resource
                        if (int.TryParse(rreshti, out vlere))
                        {
                            projectInfoPr[i, 5] = vlere;
                        }

                        rreshti = file.ReadLine(); // Takes the project data (local resource availablities and project precedence relations)
                        Projekti tempProj = new Projekti(new System.IO.StreamReader(System.IO.Path.Combine(Rezultati.str, rreshti)), Rezultati.MMLib);
                        ListaProj.Add(tempProj); // adds the current project in the list of projects
                        noActivitiesTotal += tempProj.NoActivities;
                        totalModesPr += tempProj.TotalModes;
                        horizonPr[i] = tempProj.Horizon;

                        tempProj.projectInfo[0] = i;
                        projectInfoPr[i, 1] = tempProj.NoActivities;
                        projectInfoPr[i, 3] = projectInfoPr[i, 2] + tempProj.projectInfo[3];
                        projectInfoPr[i, 4] = tempProj.projectInfo[4];
                        projectInfoPr[i, 6] = tempProj.RenRes;
                        projectInfoPr[i, 7] = tempProj.NonRenRes;
                    }

                    // precedence 
                    actFillFunProjaMod = new int[noProjects, 2];
                    Rezultati.fillFundProjekteve = new int[noProjects, 2];
                    Rezultati.actThjeshtimi = new int[noActivitiesTotal, 3];
                    
                    #endregion

                    #region  Reads the resource availablities
                    rreshti = file.ReadLine();
                    if (int.TryParse(rreshti, out vlere))
                    {
                        noResourcesTotal = vlere;
                        globalResources = new int[noResourcesTotal];
                        localResources = new int[noProjects, noResourcesTotal];
                    }

                    rreshti = file.ReadLine();
                    rreshti = rreshti.Replace('\t', ' ');
                    string[] rreshtFush = rreshti.Split(' ');
                    int indexiGR = 0;
                    foreach (string s in rreshtFush)
                    {
                        if (int.TryParse(s, out vlere))
                        {
                            // Zero capacities are skipped, so nonzero values are packed from index
                            // 0. Index i is the i-th nonzero entry on the line, not its column.
                            if (vlere != 0)
                                globalResources[indexiGR++] = vlere;
                        }

                    }
                    #endregion
                }

                #endregion
            }
            else
            {
                // A single PSP file is treated as one project starting at index 0. All resources
                // are local, so globalResources stays all zeros.
                noProjects = 1;
                projectInfoPr = new int[noProjects, 8]; // project number, number of activities, index of first activity, index of last activity, number of resources, index of global resource, number of renewable resources, number of non renewable resources

                projectInfoPr[0, 0] = 0;
                Projekti tempProj = new Projekti(file, Rezultati.MMLib);
                ListaProj.Add(tempProj); // adds the current project in the list of projects
                noActivitiesTotal = tempProj.NoActivities;
                totalModesPr += tempProj.TotalModes;
                tempProj.projectInfo[0] = 0;
                projectInfoPr[0, 1] = tempProj.NoActivities;
                projectInfoPr[0, 2] = 0;
                projectInfoPr[0, 3] = projectInfoPr[0, 2] + tempProj.projectInfo[3];
                projectInfoPr[0, 4] = tempProj.projectInfo[4];
                projectInfoPr[0, 5] = 0;
                projectInfoPr[0, 6] = tempProj.RenRes;
                projectInfoPr[0, 7] = tempProj.NonRenRes;

                actFillFunProjaMod = new int[noProjects, 2];
                Rezultati.fillFundProjekteve = new int[noProjects, 2];
                Rezultati.actThjeshtimi = new int[noActivitiesTotal, 3];
                // resources

                noResourcesTotal = tempProj.renRes + tempProj.nonrenRes;
                globalResources = new int[noResourcesTotal];
                localResources = new int[noProjects, noResourcesTotal];
            }
            // precedencave
            precedenceRelationsPrSuc = new int[noActivitiesTotal][];
            varguNdihmesNoAct = new int[noActivitiesTotal];

            // mode res e new
            actModResPr = new int[totalModesPr, 3 + noResourcesTotal];

            // i1 and j1 are running offsets of activities and mode rows across projects, in list
            // order.
            int i1 = 0;
            int j1 = 0;
            foreach (Projekti proj in ListaProj)
            {
               
                #region  Global PSP instance. Assigns global and local activity indices
                for (int i = 0; i < proj.NoActivities; i++)
                {
                    precedenceRelationsPrSuc[i + i1] = new int[proj.precedenceRelations[i].Length];
                    Rezultati.actThjeshtimi[i + i1, 0] = proj.projectInfo[0];
                    for (int d = 0; d < proj.precedenceRelations[i].Length; d++)
                    {
                        if (d == 0)
                        {
                            // Each actThjeshtimi row holds the project number, the activity number
                            // as read (the first entry of its precedence row), and the global
                            // index. Entry 0 of the precedence row is replaced by the global
                            // index.
                            Rezultati.actThjeshtimi[i + i1, 1] = proj.precedenceRelations[i][d]; // gjen indeksin lokal te aktives
                            Rezultati.actThjeshtimi[i + i1, 2] = i + i1;
                            precedenceRelationsPrSuc[i + i1][d] = i + i1;// stores the global activity index
                        }
                        else
                            precedenceRelationsPrSuc[i + i1][d] = proj.precedenceRelations[i][d];
                    }
                }
                i1 += proj.NoActivities;
                // fillFundProjekteve[p] holds the first and last global activity index of project
                // p.
                Rezultati.fillFundProjekteve[proj.projectInfo[0], 0] = i1 - proj.NoActivities;
                Rezultati.fillFundProjekteve[proj.projectInfo[0], 1] = Rezultati.actThjeshtimi[i1 - 1, 2];

                #endregion
                #region  Global actModRes matrix. Assigns global and local activity indices
                for (int i = 0; i < proj.TotalModes; i++)
                {
                    for (int j = 0; j < (3 + noResourcesTotal); j++)
                    {
                        if (j == 0)
                        {
                            // The mode's local activity number is turned into a global index by
                            // searching for the same project and local number. If nothing matches,
                            // the column stays 0.
                            for (int d = 0; d < noActivitiesTotal; d++)
                            {
                                if (Rezultati.actThjeshtimi[d, 0] == proj.projectInfo[0] && Rezultati.actThjeshtimi[d, 1] == proj.actModRes[i, j])
                                    actModResPr[i + j1, j] = Rezultati.actThjeshtimi[d, 2];
                            }
                        }
                        else
                            actModResPr[i + j1, j] = proj.actModRes[i, j];
                    }
                }
                j1 += proj.TotalModes;
                #endregion
                #region  Global local resources matrix. Stores the local resource availablities per project
                for (int i = 0; i < proj.renewableRes.Length; i++)
                {
                    localResources[proj.projectInfo[0], i] = proj.renewableRes[i];
                }
                for (int i = 0; i < proj.nonrenewableRes.Length; i++)
                {
                    localResources[proj.projectInfo[0], i + proj.renewableRes.Length] = proj.nonrenewableRes[i];
                }

                if (!Rezultati.MMLib)
                {
                    // Columns with positive global capacity become -1, which marks them as global
                    // for the infeasibility check.
                    for (int i = 0; i < globalResources.Length; i++)
                    {
                        if (globalResources[i] > 0)
                            localResources[proj.projectInfo[0], i] = -1; // stores -1 if the resource is global
                    }
                }
                #endregion
            }
            #region  Variables are ready, fixes indices (lekura nga file). Stores precedence relations
            int tempIndex = 0;
            int nextIndex = -1;
            for (int i = 0; i < noProjects; i++)
            {
                for (int j = tempIndex; j < projectInfoPr[i, 1] + tempIndex; j++)
                {
                    for (int d = 3; d < precedenceRelationsPrSuc[j].Length; d++)
                    {
                        // Successor numbers in the project files are 1-based and local to their
                        // project. Adding nextIndex makes them global, where nextIndex is the last
                        // global index of the previous project, or -1 for the first. With projects
                        // of 5 and 4 activities, local successor 3 in the second project becomes 4
                        // + 3 = 7.
                        precedenceRelationsPrSuc[j][d] = nextIndex + precedenceRelationsPrSuc[j][d];
                        // This counts how often each activity appears as a successor, which is its
                        // number of predecessors.
                        varguNdihmesNoAct[precedenceRelationsPrSuc[j][d]]++; // Stores a precedence event in varguNdihmesNoAct
                    }
                }
                nextIndex = projectInfoPr[i, 1] + tempIndex - 1;
                tempIndex += projectInfoPr[i, 1];
            }
            #endregion

            #region  Gets the predecessors
            precedenceRelationsPrPre = new int[noActivitiesTotal][];
            Rezultati.precRelationsPrPre = new bool[noActivitiesTotal][];
            for (int i = 0; i < varguNdihmesNoAct.Length; i++)
            {
                // Row layout: [0] project number, [1] first-activity index from the global file,
                // [2] global activity index, then one slot per predecessor.
                precedenceRelationsPrPre[i] = new int[varguNdihmesNoAct[i] + 3];
                Rezultati.precRelationsPrPre[i] = new bool[varguNdihmesNoAct[i]]; // varguNdihmes jane te numeruara
                precedenceRelationsPrPre[i][2] = i;
            }
            tempIndex = 0;
            for (int i = 0; i < noProjects; i++)
            {
                for (int j = tempIndex; j < projectInfoPr[i, 1] + tempIndex; j++)
                {
                    precedenceRelationsPrPre[j][0] = projectInfoPr[i, 0]; // project number
                    precedenceRelationsPrPre[j][1] = projectInfoPr[i, 2]; // index of first activity
                    for (int d = 3; d < precedenceRelationsPrSuc[j].Length; d++)
                    {
                        int tempDiv = 3;
                        // From slot 3 on, the row holds predecessors and zero marks a free slot.
                        // Each successor link writes this activity into the first slot that is
                        // still zero.
                        while (precedenceRelationsPrPre[precedenceRelationsPrSuc[j][d]][tempDiv] != 0)
                        {
                            tempDiv++;
                        }
                        precedenceRelationsPrPre[precedenceRelationsPrSuc[j][d]][tempDiv] = precedenceRelationsPrSuc[j][0];
                    }
                }
                tempIndex += projectInfoPr[i, 1];
            }
            #endregion

        }


        /// <summary>
        /// Flags the infeasible project modes and returns their number.
        /// infeasible = mode with unsufficient local resource capacity
        /// </summary>
        /// <returns></returns>
        private int KtheNrModetInfeasible()
        {
            // reduktim i PSP
            int prIndex = -1;
            int nrHequr = 0;
            for (int i = 0; i < actModResPr.GetLength(0); i++)
            {
                int j = Rezultati.actThjeshtimi[actModResPr[i, 0], 0]; // mer project number per aktivitetet nga actMOdRes
                if (j != prIndex)
                {
                    prIndex = j;
                }

                // Resource z is renewable first, then nonrenewable, matching localResources. Its
                // demand sits in column z + 3 of the mode row.
                for (int k = localResources.GetLength(1), z = 0; z < k; z++)
                {
                    // streri per gjitha burimet per kete project grpu
                    if (localResources[prIndex, z] < actModResPr[i, z + 3])
                    {
                        // A value of -1 marks a global resource. Its capacity is not held in
                        // localResources, so it never makes a mode infeasible.
                        if (localResources[prIndex, z] != -1)
                        {
                            // The activity's mode count is lowered before column 0 is overwritten
                            // with -1, because that index is still needed here.
                            // EkzekutoHeqjenMOdeveInfeas sizes each activity's mode table from
                            // this count.
                            precedenceRelationsPrSuc[actModResPr[i, 0]][1]--;
                            actModResPr[i, 0] = -1; // REMOVED
                            nrHequr++;
                            // One resource over capacity is enough. The break keeps each mode
                            // counted once in nrHequr.
                            break;
                        }
                    }
                }
            }
            return nrHequr;
        }

        /// <summary>
        /// Lists the modes in ascending order, without the modes that were flagged with -1 in actModResPr.
        /// Stores the list's key:value pairs in DicT (e.g. {0:[[1 2 1],[1 1 2]]}), where the outer value is a multi-array with the mode list
        /// Stores the resources of the mode list in DicTaModes, whereas the key is derived from the activity and mode number and the value is the resource value for this mode
        /// </summary>
        private void EkzekutoHeqjenMOdeveInfeas()
        {
            int index1 = 0;
            int index2 = 0;
            int index3 = 0;

            // Column 0 of the first row must still hold an activity index here.
            int prIndex = Rezultati.actThjeshtimi[actModResPr[0, 0], 0];
            actFillFunProjaMod[prIndex, 0] = 0;

            int[,] actMarredhena = new int[2, 2];
            int[] aModTemp = new int[actModResPr.GetLength(1) - 2];
            int actFillim = -1;
            int actSucc = -1;

            DicT.Clear();
            DicTaModes.Clear();
            while (index1 < actModResPr.GetLength(0))
            {
                if (actModResPr[index1, 0] != -1)
                {
                    #region
                    // Rows of one activity are expected to be contiguous, so a new activity number
                    // closes the previous group. If an activity reappears later, ContainsKey keeps
                    // its first group in DicT.
                    if (actModResPr[index1, 0] != actFillim)
                    {
                        if (actFillim != -1) // mos e shto ne fillim
                        {
                            if (!DicT.ContainsKey(actFillim))
                            {
                                DicT.Add(actFillim, actMarredhena);
                            }
                        }
                        actFillim = actModResPr[index1, 0];
                        actSucc = precedenceRelationsPrSuc[actFillim][1];
                        // An activity left with one mode still gets a two-row table, and the
                        // second row stays zero. Columns are those of actModResPr without the
                        // activity index.
                        if (actSucc == 1)
                        {
                            actMarredhena = new int[2, actModResPr.GetLength(1) - 1];
                        }
                        else
                            actMarredhena = new int[actSucc, actModResPr.GetLength(1) - 1];
                        index3 = 0;
                    }
                    // A fresh array is needed for every mode, since DicTaModes keeps the
                    // reference.
                    aModTemp = new int[actModResPr.GetLength(1) - 2];
                    #endregion
                    int ind1 = 0;
                    int ind2 = 0;
                    int index4 = 0;
                    for (; index4 < actModResPr.GetLength(1); index4++)
                    {
                        // index2 only advances on kept rows, so aModRes is packed with no gaps for
                        // removed modes.
                        aModRes[index2, index4] = actModResPr[index1, index4];
                        if (index4 > 0)
                        {
                            actMarredhena[index3, ind1] = actModResPr[index1, index4]; // per kete dict
                            ind1++;
                        }
                        if (index4 > 1)
                        {
                            aModTemp[ind2] = actModResPr[index1, index4]; // per kete dict
                            ind2++;
                        }
                    }
                    Rezultati.vDct[0] = actModResPr[index1, 0];
                    Rezultati.vDct[1] = actModResPr[index1, 1];
                    // The key is vDct's hash code plus activity × 1000 plus mode number. For
                    // activity 12, mode 3 that adds 12003. Distinct pairs give distinct keys only
                    // while mode numbers stay below 1000 and vDct hashes the same on every call.
                    // The sum is unchecked int arithmetic, so it can wrap before it is widened to
                    // long.
                    long tempIndex = (Rezultati.vDct.GetHashCode() + Rezultati.vDct[0] * 1000 + Rezultati.vDct[1]).GetHashCode();
                    

                    if (!DicTaModes.ContainsKey(tempIndex))
                    {
                        DicTaModes.Add(tempIndex, aModTemp);
                    }
                    index3++;

                    aModRes[index2, aModRes.GetLength(1) - 1] = Rezultati.actThjeshtimi[actModResPr[index1, 0], 0]; // Project numri i projektit


                    int newProject = Rezultati.actThjeshtimi[aModRes[index2, 0], 0]; // Gjen projektin e ri ku ka ndryshu aktiviteti
                    // actFillFunProjaMod[p] holds the first and last aModRes row of project p.
                    // This assumes rows are grouped by project.
                    if (newProject != prIndex)
                    {
                        actFillFunProjaMod[prIndex, 1] = index2 - 1;
                        actFillFunProjaMod[newProject, 0] = index2;
                        prIndex = newProject;
                    }
                    index2++;
                    // This closes the current project's range at the final row index, since no
                    // later project change will close it.
                    if (index2 == aModRes.GetLength(0) - 1)
                        actFillFunProjaMod[prIndex, 1] = index2;
                }
                index1++;
            }
            // The last activity's group is never closed inside the loop, so it is added here.
            if (!DicT.ContainsKey(actFillim))
            {
                DicT.Add(actFillim, actMarredhena);// shto per te fundit aktivitetin e fundit
            }
        }
    }
}
