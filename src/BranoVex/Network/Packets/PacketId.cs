/*
 * Wraps an int packet id with value equality and a hash taken from the int, so two instances
 * created separately with the same id find the same entry in the factory's dictionaries.
 */
namespace BranoVex.Network.Packets
{
    public class PacketId
    {
        public readonly int Id;

        internal PacketId(int id)
        {
            this.Id = id;
        }

        public override bool Equals(object other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return other is PacketId && ((PacketId) other).Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return "PacketId: " + Id;
        }
    }
}
