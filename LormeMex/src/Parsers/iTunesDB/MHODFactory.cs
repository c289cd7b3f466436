/*
 * Reads one MHOD record from the stream in two steps. A base element first reads the common header
 * to learn its Type, then a subclass chosen by that Type takes over the header and reads the rest
 * from the same reader position.
 */
using System;
using System.IO;

namespace LormeMex.Parsers.iTunesDB
{
    class MHODFactory
    {
        public static BaseMHODElement ReadMHOD(IPod iPod, BinaryReader reader)
        {
            BaseMHODElement header = new BaseMHODElement();
            header.Read(iPod, reader);

            
            BaseMHODElement element = null;
            switch (header.Type)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 8:
                case 12:
                case 14:
                case 22:
                case 23:
                    element = new UnicodeMHOD();
                    break;
                case 15:
                case 16:
                    element = new UnknownMHOD();
                    break;
                case 52:
                    element = new MenuIndexMHOD();
                    break;
                case 100:
                    element = new PlaylistPositionMHOD();
                    break;
                // Types 15 and 16, and any type not listed, fall back to UnknownMHOD, so an
                // unrecognized record still yields an element instead of failing here.
                default:
                    element = new UnknownMHOD();
                    break;
            }
            element.SetHeader(header);
            element.Read(iPod, reader);

            return element;
        }
   
    }
}
