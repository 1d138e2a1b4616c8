using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Security.Permissions;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

/// <summary>
/// Creates instances of <see cref="DoubleQRDecomp"/>.
/// </summary>
/// <remarks>
/// This class is used by the classes that use QR decompositions for 
/// computations. 
/// </remarks>
[Serializable]
public class DoubleQRDecompServer : System.ICloneable, 
    System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// Constructs a <c>DoubleQRDecompServer</c>.
    /// </summary>
    public DoubleQRDecompServer() {}

	/// <summary>
	/// Constructor used when deserializing the object.
	/// </summary>
	public DoubleQRDecompServer(
		SerializationInfo si, StreamingContext ctx)
	{
		pivoting_ = si.GetBoolean(PivotingName);
		initialIndicies_ = (ArrayList)si.GetValue(InitialIndiciesName, typeof(ArrayList));
	}

    /// <summary>
    /// Specifies whether a pivoting algorithm should be used in the decomposition.
    /// </summary>
    /// <remarks>
    /// Defaults to true.
    /// </remarks>
    public bool Pivoting
    {
        set { pivoting_ = value; }
    }

    /// <summary>
    /// Specifies a column that must be included in the R of the factorization.
    /// </summary>
    public void SetIntialColumn(int j)
    {
        pivoting_ = true;
        // Asking for a fixed column turns pivoting on and records each column only once, checking
        // and adding under the list's lock.
        lock (initialIndicies_.SyncRoot)
          if (!initialIndicies_.Contains(j))
             initialIndicies_.Add(j);
    }
    
    /// <summary>
    /// Specifies a column that may or may not be included in the R 
    /// of the factorization. The algorithm is free to keep or discard the
    /// specified column.
    /// </summary>
    public void SetFreeColumn(int j)
    {
        // Removing a column that was never added has no effect.
        initialIndicies_.Remove(j);
    }

    /// <summary>
    /// Returns a <c>DoubleQRDecomp</c> for the given matrix.
    /// </summary>
    /// <param name="A">
    /// The <c>DoubleMatrix</c> to be decomposed.
    /// </param>
    public DoubleQRDecomp GetDecomp( DoubleMatrix A )
    {
        int[] indicies = new int[A.Cols];
        if ( pivoting_ )
        {
            int j;
            // A nonzero entry marks a column the pivoted factorization must move to the front;
            // indices at or beyond A.Cols are skipped.
            for( int i = 0; i < initialIndicies_.Count; i++ )
            {
                j = (int)initialIndicies_[i];
                if ( j < A.Cols )
                    indicies[j] = 1;
            }
        }

        return
            new DoubleQRDecomp(A, pivoting_, indicies);
    }

    /// <summary>
    /// Returns a deep copy of this server.
    /// </summary>
    public object Clone()
    {
        DoubleQRDecompServer qrds = new DoubleQRDecompServer();
        qrds.pivoting_ = pivoting_;
        qrds.initialIndicies_ = (ArrayList)initialIndicies_.Clone();
        
        return qrds;
    }

	/// <summary>
	/// Populates the specified <c>SerializationInfo</c> object
	/// with the data needed to serialize the target object.
	/// </summary>
	/// <param name="si">
	/// The <c>SerializationInfo</c> to populate with data.
	/// </param>
	/// <param name="ctx">
	/// The destination for this serialization.
	/// </param>
	public void GetObjectData(
		SerializationInfo si, StreamingContext ctx)
	{
		si.AddValue(PivotingName, pivoting_);
		si.AddValue(InitialIndiciesName, initialIndicies_, typeof(ArrayList));
	}


    // Member Data
    private bool pivoting_ = true;
    /// <summary>
    /// The list is wrapped for synchronized access so that concurrent Set calls do not corrupt it.
    /// </summary>
    private ArrayList initialIndicies_ = ArrayList.Synchronized( new ArrayList() );

    // Names used during (de)serializtion.
    private const string PivotingName = "Pivoting";
    private const string InitialIndiciesName = "InitialIndicies";

    private static LicenseChecker license = new LicenseChecker();
}

}
