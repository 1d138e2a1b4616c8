using System;
using System.Text;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{

#region Class FloatLowerTriMatrix

/// <summary>
/// A single precision lower triangular matrix.
/// </summary>  
[Serializable]
public class FloatLowerTriMatrix : Object, ICloneable, ISerializable
{
  private const string DataName = "Data";
  private const string OrderName = "Order";

  /// <summary>
  /// Constructs a square lower triangular matrix of order <paramref name="order"/>.
  /// </summary>
  public FloatLowerTriMatrix( int order )
  {
    order_ = order;
    // Packed storage holds order*(order+1)/2 elements; the last element (order-1, order-1) sits at
    // that count minus one, e.g. order 3 gives index 5 and length 6.
    dataVector_ = new FloatVector( DataIndex( order_ - 1, order_ - 1 ) + 1 );
  }

  /// <summary>
  /// Vector constructor.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The vector is read in row-major order.  Thus, the first 
  /// row begins at the beginning of the vector, and successive 
  /// rows follow it in the vector.
  /// </para>
  /// </remarks>
  public FloatLowerTriMatrix( FloatVector data )
  {
    // The length must be a triangular number n(n+1)/2; any other length yields -1 and is rejected
    // below.
    order_ = CalculateSize( data.Length );
    if ( order_ == -1 )
    {
      string msg = String.Format( "Vector of length {0} cannot be made into a square triangular matrix.",
        data.Length, order_ );
      throw new MatrixNotSquareException( msg );
    }
    // The vector is referenced rather than copied, so later changes to it show up in this matrix.
    dataVector_ = data;
  } 

  /// <summary>
  /// Construct a lower triangular matrix of order <paramref name="order"/>
  /// out of the vector data.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The vector is read in row-major order to create the matrix.  Thus, 
  /// the first element of the vector becomes the first row of the matrix, 
  /// the next two elements become the second row, etc.
  /// </para>
  /// </remarks>
  /// <exception cref="MatrixNotSquareException">
  /// The matrix must be square.
  /// </exception>
  /// <param name="data">The vector providing the data for the matrix.</param>
  /// <param name="order">The order of the resulting matrix.</param>
  public FloatLowerTriMatrix( FloatVector data, int order )
  {
    order_ = order;
    dataVector_ = data;
    // A longer vector is accepted; only the leading triangular part is addressed by the indexer.
    if ( dataVector_.Length < DataIndex( order_ - 1, order_ - 1 ) + 1 )
    {
      string msg = String.Format( "Vector of length {0} cannot be made into a square {1}x{1} triangular matrix.",
        dataVector_.Length, order_ );
      throw new MatrixNotSquareException( msg );
    }
  }

  // Internal constructor.  Used by internal methods.
  internal FloatLowerTriMatrix( FloatVector data, int order, bool check )
  {
    dataVector_ = data;
    order_ = order;
  }

  /// <summary>
  /// Construct a lower triangular matrix out of the lower part of
  /// the square matrix <paramref name="A"/>.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The matrix is built by reading the lower part of the square matrix
  /// in row-major order.
  /// </para>
  /// </remarks>
  /// <exception cref="MatrixNotSquareException">
  /// The matrix must be square.
  /// </exception>
  public FloatLowerTriMatrix( FloatMatrix A )
  {
    if ( A.Rows != A.Cols ) 
    {
      String msg = "Non-square matrix cannot be made into a square triangular matrix.";
      throw new MatrixNotSquareException( msg );
    }

    // For a square matrix this equals n(n+1)/2, since Rows*(Rows-1)/2 + Cols with Cols == Rows.
    dataVector_ = new FloatVector( A.Rows*( A.Rows - 1 )/2 + A.Cols );
    order_ = A.Rows;

    int dataIndex = 0;
    // Walks row j across columns 0..j, matching the row-major packed layout used by DataIndex.
    for (int j = 0; j < A.Rows; ++j)
    {
      for ( int i = 0; i <= j; ++i )
        dataVector_[dataIndex++] = A[j,i];
    }
  }

  /// <summary>
  /// Construct a lower triangular matrix of order <paramref name="order"/>
  /// out of the lower part of the matrix <paramref name="A"/> .
  /// </summary>
  /// <exception cref="IndexOutOfRangeException">
  /// The desired order must fit within the smaller (row or column) dimension of
  /// the source matrix.<br />
  /// </exception>
  /// <param name="A">A matrix to provide a leading block.</param>
  /// <param name="order">The order of the requested matrix.</param>
  public FloatLowerTriMatrix( FloatMatrix A, int order ) 
  { 
    // The requested order is bounded by the smaller dimension, so non-square sources are allowed.
    order_ = A.Rows < A.Cols ? A.Rows : A.Cols;
    if ( order > order_ )
    {
      String msg = String.Format("{0} x {0} leading submatrix is out of bounds.", 
        order);
      throw new IndexOutOfRangeException(msg);
    }
    order_ = order;

    dataVector_ = new FloatVector( order_*( order_ - 1 )/2 + order_ );
    int dataIndex = 0;
    for (int j = 0; j < order_; ++j)
    {
      for ( int i = 0; i <= j; ++i )
        dataVector_[dataIndex++] = A[j,i];
    }
  }

  /// <summary>
  /// Convert a symmetric matrix to a lower triangluar matrix.
  /// </summary>
  public FloatLowerTriMatrix( FloatSymmetricMatrix A ) : this( A.DataVector, A.Order )
  {}
     
  /// <summary>
  /// Initializes a new instance of the <see cref="FloatLowerTriMatrix"/> class from serialized data.
  /// </summary>
  public FloatLowerTriMatrix( SerializationInfo si, StreamingContext ctx )
  {
    order_ = (int) si.GetValue( OrderName, typeof( int ) );
    dataVector_ = new FloatVector(si, ctx);

    // As in the vector constructor, the serialized length must be large enough; GetObjectData
    // writes the whole vector, which may be longer.
    if ( dataVector_.Length < DataIndex( order_ - 1, order_ - 1 ) + 1 )
    {
      string msg = String.Format( "Vector of length {0} cannot be made into a square {1}x{1} triangular matrix.",
        dataVector_.Length, order_ );
      throw new MatrixNotSquareException( msg );
    }
  }

  /// <summary>
  /// Returns the number of rows.
  /// </summary>
  public int Rows
  {
    get
    {
      return order_;
    }
  }

  /// <summary>
  /// Returns the number of columns.
  /// </summary>
  public int Cols
  {
    get
    {
      return order_;
    }
  }

  /// <summary>
  /// Returns the order of the matrix (the number of rows or columns).
  /// </summary>
  public int Order
  {
    get
    {
      return order_;
    }
  }

  /// <summary>
  /// Access to the <see cref="FloatVector">data vector</see> holding the matrix elements.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The matrix is stored in packed storage.  That means that the lower triangle
  /// of the matrix is stored in a vector by rows.  The file www.netlib.org/lapack/lug/node123.html explains 
  /// packed storage format in detail.
  /// </para>
  /// </remarks>
  public FloatVector DataVector
  {
    get
    {
      return dataVector_;
    }
  }

  /// <summary>
  /// Returns the value of the matrix element at the given subscripts.
  /// </summary>
  /// <exception cref="IndexOutOfRangeException">
  /// Index out of range.
  /// </exception>
  /// <exception cref="NonModifiableElementException">
  /// Entries in the upper triangular portion of the matrix cannot be modified.
  /// </exception>
  /// <remarks>
  /// <para>
  /// Matrix element subscripts are zero-based.
  /// </para>
  /// </remarks>
  public float this[ int row, int col ]
  {
    get
    {
      // Only upper bounds are checked here; a negative subscript is not caught by this test.
      if ( row >= order_ || col >= order_ )
      {
        string msg = String.Format( "({0},{1}) is out of bounds.", row, col );
        throw( new IndexOutOfRangeException( msg ) );
      }

      // Upper-triangle entries are not stored and always read as zero.
      if ( col > row )
        return 0.0f;

      return dataVector_[DataIndex( row, col )];
    }
    set
    {
      if ( row >= order_ || col >= order_ )
      {
        string msg = String.Format( "({0},{1}) is out of bounds.", row, col );
        throw( new IndexOutOfRangeException( msg ) );
      }

      // Writing zero above the diagonal is a no-op, so copying a full matrix of a lower triangular
      // shape still works.
      if (col > row)
      {
        if (value != 0)
        {
          string msg = String.Format( "({0},{1}) is outside the lower triangular region of the matrix.", row, col );
          throw( new NonModifiableElementException( msg ) );
        }
      }
      else
      {
        dataVector_[DataIndex( row, col )] = value;
      }
    }
  }  

  /// <summary>
  /// Returns a deep copy of a lower triangular matrix.
  /// </summary>
  public Object Clone()
  {
    return new FloatLowerTriMatrix( (FloatVector) dataVector_.Clone(), order_, false );
  }

  /// <summary>
  /// Deepens this copy of a lower triangular matrix by deep copying the underlying data.
  /// </summary>
  public void DeepenThisCopy()
  {
    dataVector_ = (FloatVector) dataVector_.Clone();
  }

  /// <summary>
  /// Returns a shallow copy of a lower triangular matrix.
  /// </summary>
  public FloatLowerTriMatrix ShallowCopy()
  {
    return new FloatLowerTriMatrix( dataVector_, order_, false );
  }

  /// <summary>
  /// Returns the leading (upper left) square submatrix of rank
  /// <paramref name="k" />.
  /// </summary>
  /// <exception cref="IndexOutOfRangeException">
  /// Submatrix rank out of bounds.
  /// </exception>
  /// <param name="k">The rank of the desired submatrix.</param>
  public FloatLowerTriMatrix LeadingSubmatrix( int k )
  {
    if ( k > order_ )
    {
      String msg = String.Format( "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix", 
        k, order_ );
      throw new IndexOutOfRangeException(msg);
    }

    // The packed layout is row-major, so the leading k x k triangle is a contiguous prefix of
    // length k(k+1)/2.
    FloatVector subData = dataVector_[new Range( 0, DataIndex( k - 1, k - 1 ) )];
    return new FloatLowerTriMatrix( subData, k, false );
  }

  /// <summary>
  /// Resizes a lower triangular matrix by resizing its data.
  /// </summary>
  public void Resize( int order )
  {
    order_ = order;
    // Shrinking keeps the leading triangle intact because of the contiguous row-major layout;
    // growing appends new rows.
    dataVector_.Resize( DataIndex( order_ - 1, order_ - 1 ) + 1 );
  }

  /// <summary>
  /// Returns a string representation of the matrix.
  /// </summary>
  public override String ToString()
  {
    return FormatMatrix( false, null );
  }

  /// <summary>
  /// Returns a string representation of the matrix using the given 
  /// format specifier.
  /// </summary>
  public String ToString( String formatString )
  {
    return FormatMatrix( true, formatString );
  }

  /// <summary>
  /// Tests for equality between matrices.
  /// </summary>
  public override bool Equals( Object o )
  {
    if ( o == null || ( o.GetType() != this.GetType() ) )
      return false;

    FloatLowerTriMatrix m = ( FloatLowerTriMatrix ) o;
    if ( m.order_ != order_ )
      return false;

    // Orders are compared first because vectors of different lengths describe different orders.
    return dataVector_.Equals( m.DataVector );
  }

  /// <summary>
  /// Returns the hash code of the matrix.
  /// </summary>
  public override int GetHashCode()
  {
    int hash = dataVector_.GetHashCode();
    // Mixing in the order keeps the hash consistent with Equals, which also compares the order.
    hash ^= order_;

    return hash;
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
    si.AddValue( OrderName, order_, order_.GetType() );
    dataVector_.GetObjectData( si, ctx );
  }

  // Formats the matrix for printing.  First the dimensions are
  // printed and then the values.
  private String FormatMatrix( bool useFormatString, String formatString )
  {
    // Upper-triangle positions are printed as zero with the same format as stored entries, so
    // columns line up.
    float zero = 0.0f;
    StringBuilder buf = new StringBuilder();

    String dims = String.Format( "{0}x{1} [ ", order_, order_ );
    buf.Append( dims );

    for ( int i = 0; i < order_; ++i ) 
    {
      for ( int j = 0; j < order_; ++j ) 
      {
        if (j > i)
          if (useFormatString)
            buf.Append(zero.ToString(formatString));
          else
            buf.Append(zero);
        else
          if (useFormatString)
            buf.Append(dataVector_[DataIndex(i, j)].ToString(formatString));
          else
            buf.Append(dataVector_[DataIndex(i, j)]);
        
        buf.Append( ' ' );

        // An extra space marks the end of each row except the last.
        if ( j == order_ - 1 && i < order_ - 1 ) 
          buf.Append( ' ' );
      }
    }
    buf.Append( ']' );

    return buf.ToString();
  }

  /// <summary>
  /// Returns a copy of an upper triangular matrix that references 
  /// the data of the lower triangular matrix.
  /// </summary>
  public FloatUpperTriMatrix Transpose()
  {
    // Lower packed by rows has the same layout as upper packed by columns, so the data vector is
    // shared without copying.
    return new FloatUpperTriMatrix( dataVector_, order_, false );
  }

  private FloatVector dataVector_;       // data vector (packed storage)
  private int         order_;            // order of the matrix

  // Calculate the index into the packed storage vector given the subscripts
  private int DataIndex( int r, int c )
  {
    // Row r begins after 1+2+...+r = r(r+1)/2 stored elements; e.g. (2,1) maps to 3+1 = 4.
    return r*( r + 1 )/2 + c;
  }

  // Given the length of the data vector calculate the size of the matrix represented
  // by the vector.  If the vector can't be converted return -1.
  private int CalculateSize( int l )
  {
    int n2 = 2*l;
    // n = floor(sqrt(2l)) is the only candidate: for l = 6, n2 = 12, n = 3 and 3*4 == 12 gives
    // order 3.
    int n = ( int ) Math.Floor( Math.Sqrt( n2 ) );
    if ( n*( n + 1 ) == n2 )
      return n;
    return -1;
  }

#region Static Functions
  /// <summary>
  /// Computes the negative of a lower triangular matrix.
  /// </summary>
  public static FloatLowerTriMatrix Negate( FloatLowerTriMatrix A )
  {
    return -A;
  }

  /// <summary>
  /// Adds two matrices together.
  /// </summary>
  public static FloatLowerTriMatrix Add( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    return A + B;
  }

  /// <summary>
  /// Adds a scalar to each element of a matrix.
  /// </summary>
  public static FloatLowerTriMatrix Add( FloatLowerTriMatrix A, float s )
  {
    return A + s;
  }

  /// <summary>
  /// Adds a scalar to each element of a matrix.
  /// </summary>
  public static FloatLowerTriMatrix Add( float s, FloatLowerTriMatrix A )
  {
    return A + s;
  }

  /// <summary>
  /// Subtracts one matrix from another.
  /// </summary>
  public static FloatLowerTriMatrix Subtract( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    return A - B;
  }

  /// <summary>
  /// Subtracts a scalar from each element of a matrix.
  /// </summary>
  public static FloatLowerTriMatrix Subtract( FloatLowerTriMatrix A, float s )
  {
    return A - s;
  }

  /// <summary>
  /// Subtracts a matrix from a scalar.
  /// </summary>
  public static FloatLowerTriMatrix Subtract( float s, FloatLowerTriMatrix A )
  {
    return s - A;
  }

  /// <summary>
  /// Multiplies two lower triangular matrices together.
  /// </summary>  
  public static FloatLowerTriMatrix Multiply( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    return A*B;
  }

  /// <summary>
  /// Multiplies a matrix by a scalar.
  /// </summary>  
  public static FloatLowerTriMatrix Multiply( FloatLowerTriMatrix A, float s )
  {
    return s*A;
  }

  /// <summary>
  /// Multiplies a matrix by a scalar.
  /// </summary>  
  public static FloatLowerTriMatrix Multiply( float s, FloatLowerTriMatrix A )
  {
    return s*A;
  }

  /// <summary>
  /// Divides one lower triangular matrix by another.
  /// </summary>  
  public static FloatLowerTriMatrix Divide( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    return A/B;
  }

  /// <summary>
  /// Divides a matrix by a scalar.
  /// </summary>  
  public static FloatLowerTriMatrix Divide( FloatLowerTriMatrix A, float s )
  {
    return A/s;
  }

  /// <summary>
  /// Divides a scalar by a matrix.
  /// </summary>  
  public static FloatLowerTriMatrix Divide( float s, FloatLowerTriMatrix A )
  {
    return s/A;
  }
#endregion // Static Functions

#region Operators
  /// <summary>
  /// Tests for equality between matrices.
  /// </summary>
  public static bool operator==( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    // Casts to object avoid calling this operator recursively when testing for null.
    if ( ( object ) A == null )
      return ( ( object ) B == null );
    return A.Equals( B );
  }

  /// <summary>
  /// Tests for inequality between matrices.
  /// </summary>
  public static bool operator!=( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    return !( A == B );
  }

  /// <summary>
  /// Unary plus operator.
  /// </summary>
  public static FloatLowerTriMatrix operator+( FloatLowerTriMatrix A )
  {
    return A;
  }

  /// <summary>
  /// Unary minus operator.
  /// </summary>
  public static FloatLowerTriMatrix operator-( FloatLowerTriMatrix A )
  {
    // Elementwise operations on the packed vector keep the upper triangle zero only for negation,
    // multiplication and division of stored entries; the omitted zeros are never touched.
    return new FloatLowerTriMatrix( -A.dataVector_, A.order_, false );
  }

  /// <summary>
  /// Binary addition operator (results in a copy).
  /// </summary>
  /// <exception cref="MismatchedSizeException">
  /// Matrix order must match to add lower triangular matrices.
  /// </exception>
  public static FloatLowerTriMatrix operator+( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw ( new MismatchedSizeException( "Adding lower triangular matrices", 
        A.order_, B.order_ ) );
    return new FloatLowerTriMatrix( A.dataVector_ + B.dataVector_, A.order_, false );
  }

  /// <summary>
  /// Binary addition operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator+( FloatLowerTriMatrix A, float s )
  {
    // The scalar is added only to stored entries; the implicit upper-triangle zeros stay zero.
    return new FloatLowerTriMatrix( A.dataVector_ + s, A.order_, false );
  }

  /// <summary>
  /// Binary addition operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator+( float s, FloatLowerTriMatrix A )
  {
    return A + s;
  }

  /// <summary>
  /// Binary subtraction operator (results in a copy).
  /// </summary>
  /// <exception cref="MismatchedSizeException">
  /// Matrix order must match to subtract lower triangular matrices.
  /// </exception>
  public static FloatLowerTriMatrix operator-( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw ( new MismatchedSizeException( "Subtracting lower triangular matrices", 
        A.order_, B.order_ ) );
    return new FloatLowerTriMatrix( A.dataVector_ - B.dataVector_, A.order_, false );
  }

  /// <summary>
  /// Binary subtraction operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator-( FloatLowerTriMatrix A, float s )
  {
    return new FloatLowerTriMatrix( A.dataVector_ - s, A.order_, false );
  }

  /// <summary>
  /// Binary subtraction operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator-( float s, FloatLowerTriMatrix A )
  {
    return new FloatLowerTriMatrix( s - A.dataVector_, A.order_, false );
  }

  /// <summary>
  /// Binary multiplication operator (results in a copy).
  /// </summary>
  /// <exception cref="MismatchedSizeException">
  /// Matrix order must match to multiply lower triangular matrices.
  /// </exception>
  public static FloatLowerTriMatrix operator*( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw ( new MismatchedSizeException( "Multiplying lower triangular matrices", 
        A.order_, B.order_ ) );
    // This is an elementwise product of the stored entries, not a matrix product.
    return new FloatLowerTriMatrix( A.dataVector_*B.dataVector_, A.order_, false );
  }

  /// <summary>
  /// Binary multiplication operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator*( FloatLowerTriMatrix A, float s )
  {
    return new FloatLowerTriMatrix( A.dataVector_*s, A.order_, false );
  }

  /// <summary>
  /// Binary multiplication operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator*( float s, FloatLowerTriMatrix A )
  {
    return A*s;
  }

  /// <summary>
  /// Binary division operator (results in a copy).
  /// </summary>
  /// <exception cref="MismatchedSizeException">
  /// Matrix order must match to divide lower triangular matrices.
  /// </exception>
  public static FloatLowerTriMatrix operator/( FloatLowerTriMatrix A, FloatLowerTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw ( new MismatchedSizeException( "Dividing lower triangular matrices", 
        A.order_, B.order_ ) );
    // Elementwise division of the stored entries; a zero stored entry in B gives an infinite or
    // NaN result rather than an exception.
    return new FloatLowerTriMatrix( A.dataVector_/B.dataVector_, A.order_, false );
  }

  /// <summary>
  /// Binary division operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator/( FloatLowerTriMatrix A, float s )
  {
    return new FloatLowerTriMatrix( A.dataVector_/s, A.order_, false );
  }

  /// <summary>
  /// Binary division operator (results in a copy).
  /// </summary>
  public static FloatLowerTriMatrix operator/( float s, FloatLowerTriMatrix A )
  {
    return new FloatLowerTriMatrix( s/A.dataVector_, A.order_, false );
  }
#endregion // Operators

  // Ensure the DLL is valid.
  private static LicenseChecker license = new LicenseChecker();
}

#endregion // Class FloatLowerTriMatrix

} // namespace CenterSpace.NMath.Matrix
