namespace NorteTor.OpenRDS.Framework.Commands
{
    public class BasicDataRDSCommand : RDSCommand
    {
        /// <summary>
        /// Letter A of the station name.
        /// </summary>
        public char letterA;
        /// <summary>
        /// Letter B of the station name.
        /// </summary>
        public char letterB;
        /// <summary>
        /// The starting index to write the newly-found character to.
        /// </summary>
        public int stationNameIndex;
        /// <summary>
        /// DI (decoder identification) bit.
        /// </summary>
        public bool IsCompressed;

        internal override void ReadCommand(int groupBSpecial, ushort groupC, ushort groupD)
        {
            // DI, TA and MS are bits 2, 3 and 4.
            bool flagDi = (groupBSpecial >> 2 & 0b01) == 1;
            bool flagTa = (groupBSpecial >> 3 & 0b01) == 1;
            bool flagMs = (groupBSpecial >> 4 & 0b01) == 1;
            //Decode character
            char codeA = (char)(groupD >> 8 & 0b11111111);
            // High byte is letterA and low byte letterB; 0x4142 gives letterA 0x41 and letterB
            // 0x42.
            char codeB = (char)(groupD & 0b11111111);
            // The segment address in bits 0-1 picks the two-character slot: 0, 2, 4 or 6.
            int index = (groupBSpecial & 0b11) * 2;
            this.stationNameIndex = index;
            this.letterA = codeA;
            this.letterB = codeB;
            this.IsCompressed = flagDi;
        }
    }
}
