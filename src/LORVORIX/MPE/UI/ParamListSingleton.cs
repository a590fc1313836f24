/*
 * Constructing an instance stores the list in a static field that the static ParamList property
 * returns. The last construction wins, and the property is null until the first one.
 */
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.UI
{
    public class ParamListSingleton
    {
        private static ParamList list;

        public ParamListSingleton(ParamList paramList)
        {
            ParamListSingleton.list = paramList;
        }

        public static ParamList ParamList
        {
            get
            {
                return ParamListSingleton.list;
            }
        }
    }
}
