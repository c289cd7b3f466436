/*
 * Holds one call-history row as plain read-write properties with no validation, including a flag
 * for rows marked as deleted data.
 */
using System;

namespace LormeMex.Parsers.Information.Model
{
   public class CallHistory
   {
       private int _rowID;

       public int RowID
       {
           get { return _rowID; }
           set { _rowID = value; }
       }
       /// <summary>
       /// Name and Address start as empty strings, not null.
       /// </summary>
       private string _name = "";
      
       public string Name
       {
           get { return _name; }
           set { _name = value; }
       }
       private string _address = "";

       public string Address
       {
           get { return _address; }
           set { _address = value; }
       }
       /// <summary>
       /// Starts at -1, so a row never given a contact keeps -1, unlike RowID, Duration and Flags,
       /// which start at 0.
       /// </summary>
       private int _contactID = -1;

       public int ContactID
       {
           get { return _contactID; }
           set { _contactID = value; }
       }
       /// <summary>
       /// This class fixes no unit or epoch for this double.
       /// </summary>
       private double _date;

       public double Date
       {
           get { return _date; }
           set { _date = value; }
       }
       private int _duration;

       public int Duration
       {
           get { return _duration; }
           set { _duration = value; }
       }
       private int _flags;

       public int Flags
       {
           get { return _flags; }
           set { _flags = value; }
       }
       private bool _isDeletedData;

       public bool IsDeletedData
       {
           get { return _isDeletedData; }
           set { _isDeletedData = value; }
       }
   }
}
