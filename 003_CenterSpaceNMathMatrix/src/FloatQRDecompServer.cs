using System;
using System.Collections;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

#region Class FloatQRDecompServer

/// <summary>
/// Creates <see cref="FloatQRDecomp">QR decompositions</see> with configurable
/// column pivoting.
/// </summary>
[Serializable]
public class FloatQRDecompServer : Object, ICloneable, ISerializable
{
  private const string
    PivotingName = "Pivoting",
    InitialIndiciesName = "InitialIndicies";
  
  /// <summary>
  /// Constructs a server that creates pivoting decompositions.
  /// </summary>
  public FloatQRDecompServer()
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="FloatQRDecompServer"/> class from serialized data.
  /// </summary>
  public FloatQRDecompServer( SerializationInfo si, StreamingContext ctx )
  {
    pivoting_ = si.GetBoolean( PivotingName );
    initialIndicies_ = ( ArrayList ) si.GetValue( InitialIndiciesName, 
      typeof ( ArrayList ) );
  }

  /// <summary>
  /// Sets whether decompositions are computed with column pivoting.
  /// </summary>
  public Boolean Pivoting
  {
    set 
    { 
      pivoting_ = value;
    }
  }

  /// <summary>
  /// Marks column <paramref name="j"/> as an initial column and turns pivoting on.
  /// </summary>
  public void SetIntialColumn( int j ) 
  { 
    pivoting_ = true;
    // Duplicates are ignored, so each column index appears at most once; the check and the add
    // are made under the list's lock.
    lock (initialIndicies_.SyncRoot)
      if (!initialIndicies_.Contains(j))
        initialIndicies_.Add(j);
  }

  /// <summary>
  /// Marks column <paramref name="j"/> as a free column.
  /// </summary>
  public void SetFreeColumn( int j ) 
  { 
    // Removing an index that was never added does nothing.
    initialIndicies_.Remove(j);
  }
  
  /// <summary>
  /// Returns the QR decomposition of the matrix <paramref name="A"/>.
  /// </summary>
  public FloatQRDecomp GetDecomp(FloatMatrix A)
  {
    int[] indicies = new int[A.Cols];
    if (pivoting_)
    {
      int index;
      // A nonzero entry marks a column to be moved to the front before pivoting; indices beyond
      // A.Cols are skipped so one server serves matrices of any width.
      for (int i = 0; i < initialIndicies_.Count; i++)
      {
        index = (int) initialIndicies_[i];
        if (index < A.Cols) indicies[index] = 1;
      }
    }
    // Without pivoting the indices array stays all zeros and is not used by the decomposition.
    return new FloatQRDecomp(A, pivoting_, indicies);
  }

  /// <summary>
  /// Returns a deep copy of the server.
  /// </summary>
  public Object Clone()
  {
    FloatQRDecompServer qrClone = new FloatQRDecompServer();
    qrClone.pivoting_ = pivoting_;
    qrClone.initialIndicies_ = ( ArrayList ) initialIndicies_.Clone();
    return qrClone;
  }

  /// <summary>
  /// This method supports the .NET Framework infrastructure. You should not 
  /// call it directly.
  /// </summary>
  [System.Security.Permissions.SecurityPermission
    (System.Security.Permissions.SecurityAction.Demand, 
    SerializationFormatter=true)]
  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    si.AddValue( PivotingName, pivoting_ );
    si.AddValue( InitialIndiciesName, initialIndicies_, typeof(ArrayList) );
  }

  //--------------------------------
  // Implementation
  //--------------------------------

#region Private data

  private Boolean pivoting_ = true;
  /// <summary>
  /// The list is synchronized so initial columns can be changed from several threads.
  /// </summary>
  private ArrayList initialIndicies_ = ArrayList.Synchronized( new ArrayList() );

#endregion  // Private data

  // Ensure the DLL is valid.
  private static LicenseChecker license = new LicenseChecker();
}

#endregion  // Class FloatQRDecompServer

} // namespace CenterSpace.NMath.Matrix
