/*
 * Save stores a parameter through the mapper, notifies the parameter observers, then updates the
 * shared list by name. It adds the parameter if the name is new, otherwise it copies the value
 * onto the existing entry. Observers run before the list changes.
 */
using LORVORIX.MPE.Domain;
using LORVORIX.MPE.DataMapper;

namespace LORVORIX.MPE.UI
{
	public class ParameterManager
	{
		public ParameterManager()
		{
		}
		
		public static ParamList GetParamList()
		{
            return ParamListSingleton.ParamList;
		}
		
		public static void Save(Param param)
		{
			ParameterMapper.Save(param);
			ParameterNotifier.Update(param);

            Param found;
            ParamList list = ParamListSingleton.ParamList;
            found = list.Find(param.Name);
            if (found == null)
            {
                list.Add(param);
            }
            else
            {
                found.Value = param.Value;
            }
		}
	}
}
