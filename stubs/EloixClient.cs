// Stand-in for the ELO Indexserver client library (EloixClient, not obtainable): the data classes of
// EloixClient.IndexServer that the side bar import uses, with ELO's field names.
namespace EloixClient.IndexServer
{
    /// <summary>An archive entry.</summary>
    public class Sord
    {
        public int id;
        public string guid;
        public string name;
        public string desc;
        public int type;
    }

    /// <summary>Member selectors for checkoutSord.</summary>
    public class SordC
    {
        public static readonly SordZ mbAll = new SordZ { bset = -1L };
    }

    public class SordZ
    {
        public long bset;
    }

    public class LockC
    {
        public static readonly LockZ NO = new LockZ();
    }

    public class LockZ
    {
        public long bset;
    }

    public class FindInfo
    {
        public FindChildren findChildren;
        public FindByType findByType;
    }

    public class FindChildren
    {
        public string parentId;
        public bool mainParent;
    }

    public class FindByType
    {
        public bool typeDocuments;
    }

    public class FindResult
    {
        public string searchId;
        public Sord[] sords;
        public bool moreResults;
    }
}
