/*
 * Holds a list of Track records, a purchases flag and a last update time, and finds a track by
 * DBId. The flag and time are only stored here and are never derived from the list.
 */
using System;
using System.Collections.Generic;
using IPhoneConnector;
using LormeMex.Parsers.iTunesDB;
using System.Xml.Serialization;

namespace LormeMex.Parsers.Purchases
{
    public class PurchasesInfo
    {
        private bool _hasPurchases = false;
        /// <summary>
        /// Stays DateTime.MinValue until a value is assigned.
        /// </summary>
        private DateTime _lastUpdateTime;
        /// <summary>
        /// Starts empty, so FindByDBId can run before any list is assigned.
        /// </summary>
        private List<Track> _purchasesTracks = new List<Track>();

        /// <summary>
        /// Scans PurchasesTracks in order and returns the first track whose DBId equals id, or the
        /// type's default when none matches.
        /// </summary>
        public Track FindByDBId(long id)
        {
            Track t = this.PurchasesTracks.Find((Track t_) => {
                return t_.DBId == id;
            });

            return t;
        }

        public bool HasPurchases
        {
            get
            {
                return _hasPurchases;
            }
            set
            {
                _hasPurchases = value;
            }
        }
        public DateTime LastUpdateTime
        {
            get
            {
                return _lastUpdateTime;
            }
            set
            {
                _lastUpdateTime = value;
            }
        }

        public List<Track> PurchasesTracks
        {
            get
            {
                return _purchasesTracks;
            }
            // Replaces the whole list reference, and later lookups search the new list.
            set
            {
                _purchasesTracks = value;
            }
        }

    }
}
