using System;
using System.Collections;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

  ///<summary>
  /// <para>The
  /// <c>DoubleComplexQRDecompServer</c>
  /// class computes different types of Q-R factorizations of
  /// <c>DoubleComplexMatrices</c>. The settings of <c>DoubleComplexQRDecompServer</c>
  /// determine what operation is to be performed on a matrix when the
  /// <c>GetDecomp</c> method is invoked.</para>
  /// </summary>
  ///
  /// <para>Crawley, Michael J.<br></br> <i> Statistical Computing</i><br></br>
  /// New York, NY:, John Wiley and Sons, Ltd<br></br> </para>
  ///
  ///  <b>see also: the LAPACK routine <c>dgeqpf</c></b>
  [Serializable]
  public class DoubleComplexQRDecompServer : ICloneable, ISerializable
  {
    /// <summary>
    /// Keys for the stored fields. Renaming them stops earlier streams from being read back.
    /// </summary>
    private const string PivotingName = "Pivoting";
    private const string InitialIndiciesName = "InitialIndicies";

    private bool pivoting_ = true;
    private ArrayList initialIndicies_ = ArrayList.Synchronized( new ArrayList() );

    /// <summary>
    /// Constructs a <c>DoubleComplexQRDecompServer</c>
    /// </summary>
    public DoubleComplexQRDecompServer()
    {}

    /// <summary>
    /// Create <c>DoubleComplexQRDecompServer</c> from serialized object.
    /// </summary>
    /// <param name="si">Serialization information.</param>
    /// <param name="ctx">Streaming context.</param>
    public DoubleComplexQRDecompServer( SerializationInfo si, StreamingContext ctx )
    {
      pivoting_ = si.GetBoolean( PivotingName );
      initialIndicies_ =
        (ArrayList) si.GetValue( InitialIndiciesName, typeof( ArrayList ) );
    }

    /// <summary>
    /// <c>Pivoting</c> turns pivoting off and on for computing the QR
    /// decomposition of a matrix with <c>GetDecomp</c>
    /// </summary>
    /// <remarks>
    /// When a QR decompositionis done with
    /// <see cref="DoubleComplexQRDecompServer.GetDecomp"> GetDecomp</see>, the resulting
    /// <see cref="DoubleComplexQRDecomp">DoubleComplexQRDecomp</see> object will
    /// retain the value of this property.  By default pivoting is true.
    /// <para>
    /// When pivoting is on, the <see cref="DoubleComplexQRDecomp.P">P</see>
    /// property of the returns the pivot matrix from the QR decmposition, and
    /// one can determine which columns of the matrix when opivoting had occurred.
    /// Several methods for multiplying by the pivot matrix are also
    /// provided. See the
    /// <see cref="DoubleComplexQRDecomp">DoubleComplexQRDecomp</see> class for
    /// more details.</para>
    /// <para>
    /// When pivoting is not on, the identity matrix is returned
    /// for the pivot matrix.
    /// </para>
    /// </remarks>
    /// <seealso cref="DoubleComplexQRDecompServer.GetDecomp"> GetDecomp</seealso>
    /// <seealso cref="DoubleComplexQRDecompServer.SetIntialColumn"> SetIntialColumn</seealso>
    public bool Pivoting
    {
      set
      {
        pivoting_ = value;
      }
    }

    /// <summary>
    /// <c>SetInitialColumn</c> sets a column of the matrix which is to be included
    /// in the space which is orthogonal in the decomposition.
    /// </summary>
    /// <param name="j">Column to initial include in decomposition.</param>
    /// <remarks>
    /// <para>
    /// Any initialized columns will be included in the orthogonal space of the QR
    /// decomposition. The remaining are also included, but at the most efficient
    /// opportunities (based on the partial "degeneracy" or interdependence of
    /// the remaining columns).
    /// </para>
    /// <para>
    /// Note that using this method requires that Pivoting be "on", so the
    /// setting is made so it need not be explicitly stated to use this
    /// facility. Of course you can turn it off after you've used this method,
    /// for example in order to produce a plain vanilla decomposition.
    /// </para>
    /// </remarks>
    /// <seealso cref="DoubleComplexQRDecompServer.SetFreeColumn"> SetFreeColumn</seealso>
    public void SetIntialColumn( int j )
    {
      // Preferred columns only take effect with pivoting, so marking one turns pivoting on.
      pivoting_ = true;

      // Duplicates are skipped, so one SetFreeColumn call always removes the column; the check and
      // the add are taken together under the list's lock.
      lock ( initialIndicies_.SyncRoot )
        if ( !initialIndicies_.Contains( j ) )
          initialIndicies_.Add( j );
    }

    /// <summary>
    /// <c>SetFreeColumn</c> sets a column of the matrix which was previously
    /// initialized with
    /// <see cref="DoubleComplexQRDecompServer.SetIntialColumn"> SetInitialColumn
    /// </see> to be set free so it isn't necessarily included in the
    /// orthogonal space of the QR decomposition.
    ///  <c>SetFreeColumn</c> undoes the results of
    ///  <see cref="DoubleComplexQRDecompServer.SetIntialColumn"> SetInitialColumn
    /// </see>.
    /// </summary>
    /// <seealso cref="DoubleComplexQRDecompServer.SetIntialColumn"> SetInitialColumn</seealso>

    public void SetFreeColumn( int j )
    {
      // Removing a column that was never set leaves the list unchanged.
      initialIndicies_.Remove( j );
    }
    /// <summary>
    /// Creates a <see cref="DoubleComplexQRDecomp">DoubleComplexQRDecomp</see>
    /// object from the given
    /// <see cref="DoubleComplexMatrix"/>.
    /// </summary>
    /// <param name="A">
    /// The <see cref="DoubleComplexMatrix"/> to decompose.
    /// </param>
    /// <returns>
    /// DoubleComplex Q-R decomposition of A.
    /// </returns>
    public DoubleComplexQRDecomp GetDecomp( DoubleComplexMatrix A )
    {
      // Zero marks a free column and 1 a preferred one. Indices at or beyond A.Cols are skipped.
      // For Cols = 4 with initial columns {1, 7}, this gives {0, 1, 0, 0}.
      int[] indicies = new int[ A.Cols ];

      // if it is true then pivoting = true
      if ( pivoting_ )
      {
        int index;
        for ( int i = 0; i < initialIndicies_.Count; i++ )
        {
          index = (int) initialIndicies_[ i ];
          if ( index < A.Cols )
            indicies[ index ] = 1;
        }
      }

      // The array is handed over and becomes the decomposition's pivot storage.
      return new DoubleComplexQRDecomp( A, pivoting_, indicies );
    }

    /// <summary>
    /// Creates a deep copy of this <c>DoubleComplexQRDecompServer</c>.
    /// </summary>
    /// <returns>
    /// A deep copy of this <c>DoubleComplexQRDecompServer</c>
    /// </returns>
    public object Clone()
    {
      DoubleComplexQRDecompServer copy = new DoubleComplexQRDecompServer();

      copy.pivoting_ = pivoting_;
      // The list holds only boxed ints, so a shallow clone separates the two servers.
      copy.initialIndicies_ = (ArrayList) initialIndicies_.Clone();

      return copy;
    }


    ///<summary>
    /// Obtain the data needed to serialize the target object.
    ///</summary>
    /// <param name="si">The store from which to get serialized data.</param>
    /// <param name="ctx">The source and destination of the serialized stream
    /// associated with the <c>SerializationInfo</c> object.</param>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx )
    {
      si.AddValue( PivotingName, pivoting_ );
      si.AddValue( InitialIndiciesName, initialIndicies_,
                   typeof( ArrayList ) );
    }

    // Obtain a valid license. Throw an exception if fail to obtain a license.
    private static LicenseChecker license = new LicenseChecker();
  }
}
