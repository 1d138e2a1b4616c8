/*
 * Creates QR factorizations that share one configuration: whether to pivot, and a list of column
 * indices to mark before pivoting. Columns are added with SetIntialColumn and removed with
 * SetFreeColumn. GetDecomp turns the list into a pivot array for each matrix and passes it to the
 * factorization constructor.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
  /// <summary>
  /// Summary description for FloatComplexQRDecompServer.
  /// </summary>
  [Serializable]
  public class FloatComplexQRDecompServer : ICloneable, ISerializable
  {
    #region Constructors

    public FloatComplexQRDecompServer()
    {
    }

    /// <summary>
    /// Restores the pivoting flag and the list of marked columns.
    /// </summary>
    public FloatComplexQRDecompServer( SerializationInfo si, StreamingContext ctx )
    {
      pivoting_ = si.GetBoolean( PivotingName );
      initialIndicies_ = (ArrayList)si.GetValue( InitialIndiciesName, typeof(ArrayList) );
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Write-only. Turning pivoting off makes GetDecomp ignore the marked columns, but it does not
    /// clear the list.
    /// </summary>
    public bool Pivoting
    {
      set { pivoting_ = value; }
    }
    
    #endregion Public Properties
    
    #region Public Methods

    public void SetIntialColumn( int j )
    {
      pivoting_ = true;
      // A column is added only once, checked and added under the list's lock. Marking a column
      // also turns pivoting back on.
      lock ( initialIndicies_.SyncRoot )
      {
        if ( !initialIndicies_.Contains( j ) )
        {
          initialIndicies_.Add( j );
        }
      }
    }
    
    /// <summary>
    /// Has no effect if j is not in the list, and it leaves the pivoting flag unchanged.
    /// </summary>
    public void SetFreeColumn( int j )
    {
      initialIndicies_.Remove( j );
    }

    /// <summary>
    /// Marks each listed column with 1 in a new array sized to A.Cols. Indices at or beyond A.Cols
    /// are skipped, so one list can be reused for narrower matrices. Without pivoting, the array is
    /// passed unmarked.
    /// </summary>
    public FloatComplexQRDecomp GetDecomp( FloatComplexMatrix A )
    {
      int[] IndiciesToPivot = new int[A.Cols];
      if ( pivoting_ )
      {
        int index;
        for ( int i = 0; i < initialIndicies_.Count; i++ )
        {
         index = (int)initialIndicies_[i];
         if ( index < A.Cols )
         {
           IndiciesToPivot[index] = 1;
         }
        }
      }

      return new FloatComplexQRDecomp( A, pivoting_, IndiciesToPivot );
    }

    #endregion Public Methods
    
    #region ICloneable implementation
    
    /// <summary>
    /// The copy gets its own list of the same indices, so later changes to either server do not
    /// affect the other.
    /// </summary>
    public object Clone()
    {
      FloatComplexQRDecompServer result = new FloatComplexQRDecompServer();
      result.pivoting_ = this.pivoting_;
      result.initialIndicies_ = (ArrayList)this.initialIndicies_.Clone();

      return result;
    }
    
    #endregion ICloneable implementation

    #region ISerializable implementation
     
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( PivotingName, pivoting_ );
      si.AddValue( InitialIndiciesName, initialIndicies_, typeof(ArrayList) );
    }
  
  #endregion ISerializable implementation

    #region Private Fields
    
    private const string PivotingName = "Pivoting";
    private const string InitialIndiciesName = "InitialIndicies";

    private bool pivoting_ = true;
    /// <summary>
    /// The synchronized wrapper lets different threads add and remove marked columns.
    /// </summary>
    private ArrayList initialIndicies_ = ArrayList.Synchronized( new ArrayList() );
  
    #endregion Private Fields

    private static LicenseChecker license = new LicenseChecker();
    
    }
}
