namespace NorteTor.OpenRDS.Framework.Commands
{
    /// <summary>
    /// One decoded RDS group: the command reads its fields from the group's B, C and D words.
    /// </summary>
    public abstract class RDSCommand
    {
        internal abstract void ReadCommand(int groupBSpecial, ushort groupC, ushort groupD);
    }
}
