/*
 * Holds a major and minor database revision that are set once in the constructor and can only be
 * read after that. It can tell whether it is newer than another version, and two versions are
 * equal when both numbers match. GetHashCode is consistent with Equals, because equal versions
 * give equal hashes.
 */
namespace LORVORIX.MPE.Database
{
    public class DatabaseVersion
    {
        private int majorRevision;
        private int minorRevision;

        public DatabaseVersion(int majorRevision, int minorRevision)
        {
            this.majorRevision = majorRevision;
            this.minorRevision = minorRevision;
        }

        public int MajorRevision
        {
            get { return majorRevision; }
        }

        public int MinorRevision
        {
            get { return minorRevision; }
        }

        // True when this version is newer than the given one.
        public bool IsNewVersion(DatabaseVersion version)
        {
            // The major number decides first: 2.0 is newer than 1.9, and 1.4 is newer than 1.3,
            // but 1.4 is not newer than 1.4.
            return majorRevision > version.majorRevision
                || (majorRevision == version.majorRevision && minorRevision > version.minorRevision);
        }

        public override bool Equals(object obj)
        {
            DatabaseVersion version = obj as DatabaseVersion;
            return version != null && version.majorRevision == majorRevision && version.minorRevision == minorRevision;
        }

        public override int GetHashCode()
        {
            // Version 1.4 hashes to 104; 1.100 and 2.0 both give 200, which is allowed for a hash
            // code because Equals still tells them apart.
            return majorRevision * 100 + minorRevision;
        }
    }
}
