using System;

namespace LormeMex
{
    /// <summary>
    /// Hands out database ids and file names that the device's library does not use yet.
    /// </summary>
    internal class IdGenerator
    {
        public IdGenerator(IPod iPod)
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public long GetNewDBId()
        {
            throw new NotImplementedException("[MUSIC]");
        }

        public void CleanNewFileNames()
        {
            throw new NotImplementedException("[MUSIC]");
        }
    }
}
