/*
 * Builds one jX4LBJnIdcgZsIAYrQt object for each slot of the static EMPtPKfGm6 table from fourteen
 * static entry arrays, and pairs each with a fixed count. The arrays and the table are static and
 * shared by every caller. RgBtBO6UFd must therefore run after both are filled and before any
 * bkBYA4UEvh is read. Constructing an instance only calls U0QiyCOrxPy6R7H9KCfm.Q5yOFjhmGXX.
 */
using c9cOLgOrcpSVdceN4tcD;
using YDIuvHnOSZLLUgtXpKb;
using OHKk8NYpeVxQ4rRs9BH;
using TirvLqY3xjFas7UKXGN;

namespace IoIZuqt8sPZOpSUyNDb
{
    internal partial class toY5nctloFilwg6dUPy
    {
        internal static int haatAEnTEK;
        internal static IaFB75YQ6wPKYeXucRS[] EMPtPKfGm6;

        /// <summary>
        /// One array per table slot: entriesN feeds EMPtPKfGm6[N] in RgBtBO6UFd.
        /// </summary>
        private static Nwoms8YP3DanPeYSDJm[] entries0;
        private static Nwoms8YP3DanPeYSDJm[] entries1;
        private static Nwoms8YP3DanPeYSDJm[] entries2;
        private static Nwoms8YP3DanPeYSDJm[] entries3;
        private static Nwoms8YP3DanPeYSDJm[] entries4;
        private static Nwoms8YP3DanPeYSDJm[] entries5;
        private static Nwoms8YP3DanPeYSDJm[] entries6;
        private static Nwoms8YP3DanPeYSDJm[] entries7;
        private static Nwoms8YP3DanPeYSDJm[] entries8;
        private static Nwoms8YP3DanPeYSDJm[] entries9;
        private static Nwoms8YP3DanPeYSDJm[] entries10;
        private static Nwoms8YP3DanPeYSDJm[] entries11;
        private static Nwoms8YP3DanPeYSDJm[] entries12;
        private static Nwoms8YP3DanPeYSDJm[] entries13;

        /// <summary>
        /// Writes slots 0 to 13 in order, so EMPtPKfGm6 must hold at least 14 elements. With fewer,
        /// an IndexOutOfRangeException stops it partway and leaves the earlier slots already
        /// replaced. Each call swaps every bkBYA4UEvh for a new object.
        /// </summary>
        internal static void RgBtBO6UFd()
        {
            // Most slots pass 315, but slots 5, 8 and 13 pass 316, 190 and 202.
            EMPtPKfGm6[0].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries0, 315);
            EMPtPKfGm6[1].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries1, 315);
            EMPtPKfGm6[2].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries2, 315);
            EMPtPKfGm6[3].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries3, 315);
            EMPtPKfGm6[4].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries4, 315);
            EMPtPKfGm6[5].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries5, 316);
            EMPtPKfGm6[6].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries6, 315);
            EMPtPKfGm6[7].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries7, 315);
            EMPtPKfGm6[8].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries8, 190);
            EMPtPKfGm6[9].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries9, 315);
            EMPtPKfGm6[10].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries10, 315);
            EMPtPKfGm6[11].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries11, 315);
            EMPtPKfGm6[12].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries12, 315);
            EMPtPKfGm6[13].bkBYA4UEvh = new jX4LBJnIdcgZsIAYrQt(entries13, 202);
        }

        public toY5nctloFilwg6dUPy()
        {
            U0QiyCOrxPy6R7H9KCfm.Q5yOFjhmGXX();
        }
    }
}
