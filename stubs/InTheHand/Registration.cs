// Stand-in for InTheHand.Registration, the licence key check of the In The Hand registration library.
// The real check cannot be had here, and a licence check is never passed by a stand-in: it refuses every key.
namespace InTheHand
{
    public class Registration
    {
        public static bool Check(byte[] rpnKey, string key)
        {
            return false;
        }
    }
}
