/*
 * RDS command type whose ReadCommand reads nothing and leaves no state.
 */
namespace NorteTor.OpenRDS.Framework.Commands
{
    public class UnsupportedRDSCommand : RDSCommand
    {
        internal override void ReadCommand(int groupBSpecial, ushort groupC, ushort groupD)
        {
            //Nothing.
        }
    }
}
