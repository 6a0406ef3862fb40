/*
 * Holds a byte tag alongside one long value and one string value.
 */
namespace mobileClientSim
{
    public struct ErrorStruct
    {
        public byte type_;
        public long int_;
        public string str_;
    }
}
