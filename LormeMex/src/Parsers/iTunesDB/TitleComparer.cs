/*
 * Orders Track objects by Title using culture-sensitive string CompareTo; a null Title on x
 * throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LormeMex.Parsers.iTunesDB
{
    class TitleComparer :IComparer<Track>
    {

        #region IComparer<Track> 成员

        public int Compare(Track x,Track y)
        {
            return x.Title.CompareTo(y.Title); 
        }

        #endregion
    }
}
