/*
 * Parses one project's text file into precedence rows, one row per mode with its resource demands,
 * and the resource capacities, picking fields by fixed line numbers counted from 1. The
 * constructor chooses between two readers: the robust layout, which also reads the horizon and a
 * row of project info, and the PSP layout, whose fields sit on earlier lines. Both share the same
 * block for activities, modes and capacities, and both use HicZbrazetirat to split each row into
 * its non-empty tokens. Problemi reads the fields and properties once construction has finished.
 */
using System;
using System.IO;


/// <summary>
/// Class Projekti handles the individual projects of the instance of robust dataset.
/// </summary>
class Projekti
{
    /// <summary>
    /// One row per activity. Element 0 is the activity number and element 1 its mode count, which
    /// is summed into totalModes. Problemi treats the entries from index 3 on as successor numbers.
    /// Each row is sized by its token count, so a token that fails to parse leaves a trailing zero.
    /// </summary>
    internal int[][] precedenceRelations;
    /// <summary>
    /// One row per mode with 3 + renRes + nonrenRes columns. Column 0 is the activity number and
    /// the next two come from the mode line. Columns from 3 on are resource demands, renewable
    /// first, which Problemi compares against local capacities.
    /// </summary>
    internal int[,] actModRes; // mode duration, nrModes
    internal int[] renewableRes;
    internal int[] nonrenewableRes;
    /// <summary>
    /// Horizon - deadline of a project, the project has to finish its activities until this time instant
    /// </summary>
    private int horizon;
    internal int renRes;
    internal int nonrenRes;
    internal int noActivities;

    internal int RenRes { get { return renRes; } }
    internal int NonRenRes { get { return nonrenRes; } }
    internal int Horizon { get { return horizon; } }
    internal int NoActivities { get { return noActivities; } }
    internal int TotalModes { get { return totalModes; } }

    // Stores the project relevant data
    internal int[] projectInfo = new int[6];

    /// <summary>
    /// Sum of column 1 over every precedence row; it sets the row count of actModRes.
    /// </summary>
    private int totalModes = 0;
    /// <summary>
    /// mmLib true reads the PSP layout and false reads the robust layout. The PSP reader never
    /// writes projectInfo or horizon, so both keep their initial zeros.
    /// </summary>
    public Projekti(StreamReader file1, bool mmLib)
    {
        if (mmLib)
            LexoTeDhenatPSP(file1);
        else LexoTeDhenat(file1);
    }

    /// <summary>
    /// Reads in the information of the robust instance dataset
    /// </summary>
    /// <param name="file"> File with the project and resource information of the current project</param>
    private void LexoTeDhenat(System.IO.StreamReader file)
    {
        // Physical line number, starting at 1. Inner loops that read extra lines also advance it,
        // so it keeps matching the lines consumed.
        int rreshti = 1;
        string line;


        while ((line = file.ReadLine()) != null)
        {
            line = line.Replace('\t', ' ');
            string[] rreshtFush = line.Split(' ');
            int i;
            switch (rreshti)
            {
                case 6:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                noActivities = i;
                                precedenceRelations = new int[noActivities][];
                            }
                        }

                        break;
                    }
                case 7:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                horizon = i;
                            }
                        }
                        break;
                    }
                case 9:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                renRes = i;
                                renewableRes = new int[renRes];
                            }
                        }
                        break;
                    }
                case 10:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                nonrenRes = i;
                                nonrenewableRes = new int[nonrenRes];
                            }
                        }
                        break;
                    }
                case 15:
                    {
                        // Stores every integer on the line in order. A seventh integer throws
                        // IndexOutOfRangeException. Problemi later reads index 3 as the
                        // last-activity offset and index 4 as the resource count.
                        int tempIndex = 0;
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                projectInfo[tempIndex] = i;
                                tempIndex++;
                            }
                        }
                        break;
                    }
                case 19:
                    {
                        for (int index = 0; index < noActivities; index++) // nr activities
                        {
                            // On entry, line already holds the current row. Each pass parses it
                            // and then reads the next, so when the loop ends, line is the first
                            // line after the block.
                            string[] parametra = HicZbrazetirat(line);
                            int tempIndex = 0;
                            precedenceRelations[index] = new int[parametra.Length];
                            foreach (string s in parametra)
                            {
                                if (int.TryParse(s, out i))
                                {
                                    precedenceRelations[index][tempIndex] = i;
                                    tempIndex++;
                                }
                            }
                            line = file.ReadLine();
                            rreshti++;
                        }
                        for (int index = 0; index < noActivities; index++)
                        {
                            totalModes += precedenceRelations[index][1];
                        }


                        #region modeInfo variant 2
                        // Allocated only after the precedence rows, because its row count is the
                        // summed mode count.
                        actModRes = new int[totalModes, 3 + renRes + nonrenRes];

                        // skippe 4 rreshtat me informacion te renditur
                        for (int index = 0; index < 4; index++)
                        {
                            // Starting from the line after the precedence block, four reads
                            // discard that line and the next three, leaving line on the first mode
                            // row.
                            line = file.ReadLine();
                            rreshti++;
                        }

                        // lexo modet
                        for (int ind = 0; ind < totalModes; ind++)
                        {
                            string[] parametra = HicZbrazetirat(line);
                            int tempIndex = 0;
                            // Nese rreshti per cdo mode nuk ka dhene dite zgjatje te ekzekutimit, vendos indeksin 0.
                            if (parametra.Length < 3 + renRes + nonrenRes)
                            {
                                // A row with fewer than 3 + renRes + nonrenRes tokens gets 0 in
                                // column 0 and its values shifted one column right. The loop below
                                // then assigns that row to the activity above it.
                                actModRes[ind, 0] = 0; // dite ekzekutimi
                                tempIndex++;
                            }
                            foreach (string s in parametra)
                            {
                                if (int.TryParse(s, out i))
                                {
                                    actModRes[ind, tempIndex] = i;
                                    tempIndex++;
                                }
                            }
                            line = file.ReadLine();
                            rreshti++;
                        }
                        // Replaces each 0 in column 0 with the last nonzero activity number above
                        // it; row 0 is never changed. Example: column 0 of [1, 2, 0, 0, 3, 0]
                        // becomes [1, 2, 2, 2, 3, 3]. The while loop fills each run of zeros, then
                        // prIndex moves to the next nonzero value.
                        int prIndex = actModRes[1, 0]; // 1 si default
                        for (int index = 1; index < totalModes; index++) // indeksi i modit
                        {
                            while (index < totalModes && actModRes[index, 0] == 0)
                            {
                                actModRes[index, 0] = prIndex;
                                index++;
                            }
                            if (index < totalModes)
                                prIndex = actModRes[index, 0];
                        }
                        #endregion
                        // 3 rreshta tjere me informacion te renditur
                        for (int index = 0; index < 3; index++)
                        {
                            line = file.ReadLine();
                            rreshti++;
                        }
                        // The row reached after the three reads holds the capacities. The first
                        // renRes integers go to renewableRes and the rest to nonrenewableRes, so
                        // with renRes 2 the row 12 13 40 gives [12, 13] and [40].
                        string[] parametra2 = HicZbrazetirat(line);
                        int ind2 = 0;
                        foreach (string s in parametra2)
                        {

                            if (int.TryParse(s, out i))
                            {
                                if (ind2 < renRes)
                                    renewableRes[ind2] = i;
                                else
                                    nonrenewableRes[ind2 - renRes] = i;
                                ind2++;
                            }
                        }
                        break;
                    }
            }
            rreshti++;
        }
    }

    /// <summary>
    /// Reads the PSP instance
    /// </summary>
    /// <param name="file">Input file</param>
    private void LexoTeDhenatPSP(StreamReader file)
    {
        int rreshti = 1;
        string line;
        while ((line = file.ReadLine()) != null)
        {
            line = line.Replace('\t', ' ');
            string[] rreshtFush = line.Split(' ');
            int i;
            switch (rreshti)
            {
                case 1:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                noActivities = i;
                                precedenceRelations = new int[noActivities][];
                            }
                        }
                        break;
                    }
                case 3:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                renRes = i;
                                renewableRes = new int[renRes];
                            }
                        }
                        break;
                    }
                case 4:
                    {
                        foreach (string s in rreshtFush)
                        {
                            if (int.TryParse(s, out i))
                            {
                                nonrenRes = i;
                                nonrenewableRes = new int[nonrenRes];
                            }
                        }
                        break;
                    }

                case 9:
                    {
                        for (int index = 0; index < noActivities; index++) // nr activities
                        {
                            string[] parametra = HicZbrazetirat(line);
                            int tempIndex = 0;
                            precedenceRelations[index] = new int[parametra.Length];
                            foreach (string s in parametra)
                            {
                                if (int.TryParse(s, out i))
                                {
                                    precedenceRelations[index][tempIndex] = i;
                                    tempIndex++;
                                }
                            }
                            line = file.ReadLine();
                            rreshti++;

                        }
                        for (int index = 0; index < noActivities; index++)
                        {
                            totalModes += precedenceRelations[index][1];

                        }
                        #region modeInfo variant 2
                        actModRes = new int[totalModes, 3 + renRes + nonrenRes];

                        // skippe 4 rreshtat me informacion te renditur
                        for (int index = 0; index < 4; index++)
                        {
                            line = file.ReadLine();
                            rreshti++;
                        }

                        // lexo modet
                        for (int ind = 0; ind < totalModes; ind++)
                        {
                            string[] parametra = HicZbrazetirat(line);
                            int tempIndex = 0;
                            // Nese rreshti per cdo mode nuk ka dhene dite zgjatje te ekzekutimit, vendos indeksin 0.
                            if (parametra.Length < 3 + renRes + nonrenRes)
                            {
                                actModRes[ind, 0] = 0; // dite ekzekutimi
                                tempIndex++;

                            }
                            foreach (string s in parametra)
                            {
                                if (int.TryParse(s, out i))
                                {
                                    actModRes[ind, tempIndex] = i;
                                    tempIndex++;
                                }
                            }
                            line = file.ReadLine();
                            rreshti++;
                        }
                        int prIndex = actModRes[1, 0]; // 1 si default
                        for (int index = 1; index < totalModes; index++) // indeksi i modit
                        {
                            while (index < totalModes && actModRes[index, 0] == 0)
                            {
                                actModRes[index, 0] = prIndex;
                                index++;
                            }
                            if (index < totalModes)
                                prIndex = actModRes[index, 0];
                        }
                        #endregion
                        // 3 rreshta tjere me informacion te renditur
                        for (int index = 0; index < 3; index++)
                        {
                            line = file.ReadLine();
                            // An empty line or a single space does not count toward the three
                            // skipped lines, so blank padding cannot shift the capacity row.
                            // rreshti still advances for each line read.
                            if (line == "" || line == " ") index--;
                            rreshti++;
                        }
                        string[] parametra2 = HicZbrazetirat(line);
                        int ind2 = 0;
                        foreach (string s in parametra2)
                        {

                            if (int.TryParse(s, out i))
                            {
                                if (ind2 < renRes)
                                    renewableRes[ind2] = i;
                                else
                                    nonrenewableRes[ind2 - renRes] = i;
                                ind2++;
                            }
                        }
                        break;
                    }
            }
            rreshti++;

        }

    }

    /// <summary>
    /// Turns tabs into spaces, splits on spaces and drops the empty strings that runs of separators
    /// produce, using two passes: count, then copy. Example: "  1\t 3 2" gives ["1", "3", "2"], and
    /// an empty line gives an empty array.
    /// </summary>
    public string[] HicZbrazetirat(string rreshti)
    {
        rreshti = rreshti.Replace('\t', ' ');
        string[] rreshtFush = rreshti.Split(' ');
        string[] mod;
        int tempIndex = 0;
        for (int j = 0; j < rreshtFush.Length; j++)
            if (rreshtFush[j] != "")
            {
                tempIndex++;
            }

        mod = new string[tempIndex];
        int tempIndex1 = 0;

        for (int j = 0; j < rreshtFush.Length; j++)
            if (rreshtFush[j] != "")
            {
                mod[tempIndex1] = rreshtFush[j];
                tempIndex1++;

            }
        return mod;
    }


}
