// IMPORTS

namespace Geometry2 {
    internal struct Link
    {
        public FsJduKb3467cunPv0mo.Position2 Position;
        public m0PprbbubSfYmTA78LI.Color Target;
        public int Weight;

        // CONSTRUCTOR
        public Link(FsJduKb3467cunPv0mo.Position2 position, m0PprbbubSfYmTA78LI.Color target, int weight)
        {
            Position = position;
            Target = target;
            Weight = weight;
        } // END CONSTRUCTOR
    } // END STRUCT DEFINITION Link
    
} // END NAMESPACE Geometry2
