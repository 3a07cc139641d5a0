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
            char codeA = (char)(groupD & 0b11111111);
            // Low byte is letterA and high byte letterB; 0x4241 gives letterA 0x41 and letterB
            // 0x42.
            char codeB = (char)(groupD >> 8 & 0b11111111);
            int index = 0;
            // TA and MS pick the two-character slot: neither gives 0, MS only 2, TA only 4, both
            // 6.
            if (!flagTa && flagMs) index = 2;
            if (flagTa && !flagMs) index = 4;
            if (flagTa && flagMs) index = 6;
            this.stationNameIndex = index;
            this.letterA = codeA;
            this.letterB = codeB;
            this.IsCompressed = flagDi;
        }
    }
}
