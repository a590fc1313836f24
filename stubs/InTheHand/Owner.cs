// Stand-in for InTheHand.Owner, the owner information of the device: here, the user of this machine.
using System;

namespace InTheHand
{
    public class Owner
    {
        public string Name
        {
            get { return Environment.UserName; }
        }
    }
}
