/*
 * Delete targets: None 0 (the default), Albums 1 and Photos 2.
 */
namespace LormeMex.Transfer.MediaOperate
{
  public   enum DelPhotoType
    {
      None=0,

      Albums=1,

      Photos=2,
    }
}
