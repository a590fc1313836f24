using System;
using System.Data;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class ProfileMapper {
        public static Profile Load(int profileId) { throw new NotImplementedException(); }
        public static void Insert(Profile profile) { throw new NotImplementedException(); }
        public static void Update(Profile profile) { throw new NotImplementedException(); }
        public static bool Delete(int profileId) { throw new NotImplementedException(); }
        public static DataSet LoadSelectorList() { throw new NotImplementedException(); }
        public static DataSet LoadViewList() { throw new NotImplementedException(); }
    }
}
