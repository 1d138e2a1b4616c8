using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
[Serializable]
public class DoubleComplexUpperTriMatrix :
  ICloneable, ISerializable
{
  // fields

  private const string DataName = "Data";
  private const string OrderName = "Order";
  private int order_;
  private DoubleComplexVector dataVector_;

  // ctors

  /// <summary>
  /// Creates an uninitialized upper triangular matrix
  /// </summary>
  /// <param name="order">The size of the matrix</param>
  public DoubleComplexUpperTriMatrix( int order )
  {
    order_ = order;
    // The packed length is DataIndex(n-1,n-1)+1 = n*(n+1)/2. For order 4 that is 6+3+1 = 10
    // entries.
    dataVector_ = new DoubleComplexVector( DataIndex( order_-1, order_-1 ) + 1 );
  }

  /// <summary>
  /// Creates an upper triangular matrix from the given DoubleComplexVector. The
  /// vector is not copied, therefore modifying the matrix will modify the
  /// vector and vice-versa.
  /// </summary>
  /// <param name="data">The vector to make a upper triangular matrix from.</param>
  public DoubleComplexUpperTriMatrix( DoubleComplexVector data )
  {
    // The vector length must be a triangular number n*(n+1)/2. Otherwise CalculateSize returns -1.
    // The vector is shared, not copied.
    order_ = CalculateSize( data.Length );
    if ( order_ == -1 )
    {
      string s = String.Format( "Vector of length {0} cannot be made into a square triangular matrix.", data.Length, order_ );
      throw new MatrixNotSquareException( s );
    }

    dataVector_ = data;
  }

  /// <summary>
  /// Makes an upper triangular matrix of the given order from the given DoubleComplexVector.
  /// </summary>
  /// <param name="data">The vector to make a upper triangular matrix from.</param>
  /// <param name="order">The order of the matrix.</param>
  public DoubleComplexUpperTriMatrix( DoubleComplexVector data, int order )
  {
    order_ = order;
    dataVector_ = data;

    // A longer vector is accepted, and the extra trailing entries are simply ignored. A shorter
    // one cannot hold all n*(n+1)/2 packed entries.
    if ( dataVector_.Length < DataIndex( order_-1, order_-1 ) + 1 )
    {
      string s = String.Format( "Vector of length {0} cannot be made into a square {1}x{1} triangular matrix.", 
        dataVector_.Length, order_ );
      throw new MatrixNotSquareException( s );
    }
  }

  // internal ctor

  internal DoubleComplexUpperTriMatrix( DoubleComplexVector data, int order, bool check )
  {
    // No length check is done here. Callers must pass a vector with at least order*(order+1)/2
    // entries in the packed column layout.
    dataVector_ = data;
    order_ = order;
  }

  /// <summary>
  /// Creates an upper triangular matrix from the given DoubleComplexMatrix. All of the
  /// data is copied, therefore modifying one matrix does not affect the other.
  /// </summary>
  /// <param name="A">The matrix to create an upper triangular matrix from.</param>
  public DoubleComplexUpperTriMatrix( DoubleComplexMatrix A )
  {
    if ( A.Rows != A.Cols )
    {
      string s = "Non-square matrix cannot be made into a square triangular matrix.";
      throw new MatrixNotSquareException( s );
    }

    // With Rows == Cols == n, n*(n-1)/2 + n equals n*(n+1)/2, the packed length.
    dataVector_ = new DoubleComplexVector( A.Rows*(A.Rows-1)/2 + A.Cols );
    order_ = A.Rows;

    int index = 0;
    for ( int col=0; col<A.Cols; col++ )
    {
      // Copy column by column, rows 0..col only. This order must match DataIndex, so entries below
      // the diagonal are dropped.
      for ( int row=0; row<=col; row++ )
        dataVector_[index++] = A[row,col];
    }
  }

  /// <summary>
  /// Creates an upper triangular matrix of the given order from the given 
  /// DoubleComplexMatrix. All of the data is copied, therefore modifying one matrix
  /// does not affect the other.
  /// </summary>
  /// <param name="A">The matrix to create an upper triangular matrix from.</param>
  /// <param name="order">The order of the matrix.</param>
  public DoubleComplexUpperTriMatrix( DoubleComplexMatrix A, int order )
  {
    // The leading submatrix can be no larger than the smaller dimension of A.
    order_ = (A.Rows < A.Cols) ? A.Rows : A.Cols;

    if ( order > order_ )
    {
      string s = String.Format( "{0} x {0} leading submatrix is out of bounds.", order );
      throw new IndexOutOfRangeException( s );
    }

    order_ = order;
    dataVector_ = new DoubleComplexVector( order_*(order_-1)/2 + order_ );
    
    int index = 0;
    for ( int col=0; col<order_; col++ )
    {
      for ( int row=0; row<=col; row++ )
        dataVector_[index++] = A[row,col];
    }
  }

  /// <summary>
  /// Creates an upper triangular matrix copy of a Hermitian matrix.
  /// </summary>
  /// <param name="A"></param>
  public DoubleComplexUpperTriMatrix( DoubleHermitianMatrix A ) :
    this( A.DataVector, A.Order )
  {}

  /// <summary>
  /// Needed for serialization.
  /// </summary>
  /// <param name="si"></param>
  /// <param name="ctx"></param>
  public DoubleComplexUpperTriMatrix( SerializationInfo si, StreamingContext ctx ) 
  {
    order_ = (int) si.GetValue( OrderName, typeof(int) );
    dataVector_ = new DoubleComplexVector( si, ctx );

    // As in the public vector constructor, the length must be large enough; GetObjectData writes
    // the whole vector, which may be longer.
    if ( dataVector_.Length < DataIndex( order_-1, order_-1 ) + 1 )
    {
      string s = String.Format( "Vector of length {0} cannot be made into a square {1}x{1} triangular matrix.",
        dataVector_.Length, order_ );
      throw new MatrixNotSquareException( s );
    }
  }
 

  // properties

  /// <summary>
  /// The number of rows in the matrix. The same as Order.
  /// </summary>
  public int Rows
  {
    get { return order_; }
  }
  
  /// <summary>
  /// The number of columns in the matrix. The same as Order.
  /// </summary>
  public int Cols
  {
    get { return order_; }
  }

  /// <summary>
  /// The order of the matrix. The same as Rows or Cols.
  /// </summary>
  public int Order
  {
    get { return order_; }
  }

  /// <summary>
  /// The underlying vector of the matrix. When accessed, the underlying vector is NOT copied.
  /// Therefore, when modifiying the underlying vector, the matrix itself will be modified.
  /// Just something to be aware of.
  /// </summary>
  public DoubleComplexVector DataVector
  {
    get { return dataVector_; }
  }

  // indexer
  /// <summary>
  /// Fetches the ij-th element of the matrix. Data should always be accessed using
  /// this indexer (i.e, don't use Data[i,j]) because this corrects for the
  /// index bounds checking differences.
  /// </summary>
  public DoubleComplex this[int row, int col]
  {
    get
    {
      // Only the upper bounds are tested here. Negative indices reach the packed vector with a
      // computed index.
      if( row >= order_  || col >= order_ )
      {
        string s = String.Format( "({0},{1}) is out of bounds.", row, col );
        throw new IndexOutOfRangeException( s );
      }

      // to the caller we are transparently an upper triangular matrix
      if ( row > col )
        return 0.0;
      else
        // this implicitely assumes the matrix data is stored columnwise
        return dataVector_[ DataIndex(row,col) ];
    }
    
    set 
    {
      if( row >= order_  || col >= order_ )
      {
        string s = String.Format( "({0},{1}) is out of bounds.", row, col );
        throw new IndexOutOfRangeException( s );      
      }

      if ( row > col )
      {
        // Writing zero below the diagonal is allowed and has no effect, so whole-matrix copies
        // that include those zeros still work. Any other value throws.
        if ( value != 0.0 )
        {
          string s = String.Format( "({0},{1}) is outside the upper triangular region of the matrix.",
            row, col );
          throw new NonModifiableElementException( s );
        }
      }
      else
        dataVector_[ DataIndex(row,col) ] = value;      
    }
  }

  // methods

  public object Clone()
  {
    // The packed data is cloned, so the copy is independent of this matrix.
    return new DoubleComplexUpperTriMatrix( (DoubleComplexVector) dataVector_.Clone(), order_, false );
  }

  /// <summary>
  /// Makes the underlying data a copy of itself, therefore making an independent
  /// copy of the matrix.
  /// </summary>
  public void DeepenThisCopy()
  {
    // This replaces the vector reference. Other matrices or callers that held the old vector no
    // longer share data with this one.
    dataVector_ = (DoubleComplexVector) dataVector_.Clone();
  }

  /// <summary>
  /// Makes shallow copy of a matrix. Actually creates a new matrix header
  /// which references the underlying data.
  /// </summary>
  /// <returns>A shallow copy of the matrix.</returns>
  public DoubleComplexUpperTriMatrix ShallowCopy()
  {
    // The header is new but the vector is shared, so writes through either matrix are seen by the
    // other.
    return new DoubleComplexUpperTriMatrix (dataVector_, order_, false );
  }
  
  /// <summary>
  /// Returns the leading k-by-k submatrix of a matrix.
  /// </summary>
  /// <param name="k">The size of the submatrix.</param>
  /// <returns>A k-by-k upper triangular matrix.</returns>
   public DoubleComplexUpperTriMatrix LeadingSubmatrix(int k)
  {
    if ( k > order_ )
    {
      string s = String.Format( "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix", k, order_ );
      throw new IndexOutOfRangeException( s );
    }

    // Columns 0..k-1 form a contiguous prefix of the packed storage, ending at DataIndex(k-1,k-1).
    // The Range is inclusive of that end, so its length is k*(k+1)/2. The result is a view on this
    // matrix's data.
    DoubleComplexVector v = dataVector_[ new Range( 0, DataIndex( k-1, k-1 ) ) ];
    return  new DoubleComplexUpperTriMatrix( v, k, false );
  }

  /// <summary>
  /// Resizes the matrix. When made smaller, the data is truncated. When made larger,
  /// the new memory is not initialized in any way.
  /// </summary>
  /// <param name="order"></param>
  public void Resize( int order )
  {
    order_ = order;
    // The order is set before resizing, because the new length is computed from it.
    dataVector_.Resize( DataIndex( order_-1, order_-1 ) + 1  );
  }

  // Object methods

  /// <summary>
  /// Returns a string representation of the object.
  /// </summary>
  /// <returns>A string representation of the object.</returns>
  public override string ToString()
  {
    return FormatMatrix( false, null );
  }

  public string ToString( string formatString )
  {
    return FormatMatrix( true, formatString );
  }
  
  public override bool Equals( Object o )
  {
    // NOTE: the structural equality of the underlying matrix is NOT checked!

    if ( o == null || o.GetType() != GetType() )
      return false;

    // The GetType check above ensures this cast succeeds.
    DoubleComplexUpperTriMatrix A = (DoubleComplexUpperTriMatrix) o;
    
    if ( A.order_ != order_ )
      return false;

    // Equality is delegated to the packed vectors, after the orders have been checked to match.
    return ( dataVector_.Equals(A.DataVector) );
  }

  public override int GetHashCode()
  {
    // Poor but functional implementation
    int returnValue = dataVector_.GetHashCode();
    returnValue ^= order_;
    return returnValue;
  }

  // ISerializable members

  public void GetObjectData( SerializationInfo si, StreamingContext ctx )
  {
    // GetObjectData of the vector adds its own entries. The serialization constructor reads them
    // back with the matching DoubleComplexVector constructor.
    si.AddValue( OrderName, order_, order_.GetType() );
    dataVector_.GetObjectData( si, ctx );
  }

  // public methods
  public DoubleComplexLowerTriMatrix Transpose()
  {
    // Packed upper storage by columns has the same layout as packed lower storage by rows. That
    // lets the transpose reuse the same vector without copying, so the two matrices share data.
    return new DoubleComplexLowerTriMatrix( dataVector_, order_, false );
  }

  // helpers

  private string FormatMatrix( bool useFormatString, string formatString )
  {
    DoubleComplex zero = default(DoubleComplex);
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    string s = String.Format("{0}x{1} [ ",order_,order_);
    sb.Append( s );
    // The output is row-major over the full square, with zeros filled in below the diagonal. An
    // extra space separates the rows.
    for ( int i=0; i<order_; i++ )
    {
      for ( int j=0; j<order_; j++ )
      {
        if ( i>j )
          if ( useFormatString )
            sb.Append( zero.ToString( formatString ) );
          else
            sb.Append( zero.ToString() );
        else
          if ( useFormatString )
          sb.Append( dataVector_[DataIndex(i,j)].ToString( formatString ) );
        else
          sb.Append( dataVector_[DataIndex(i,j)] );

        sb.Append(' ');
      
        // An extra space is added after every row except the last.
        if ( j == order_-1 && i < order_-1 )
          sb.Append(' ');
      }
    }

    sb.Append(']');
    return sb.ToString();
  }


  private int DataIndex(int r, int c)
  {
    // Packed column-major index: column c starts after 1+2+...+c = c*(c+1)/2 earlier entries, and
    // row r (0 <= r <= c) is the offset within it. Example: (1,2) gives 2*3/2 + 1 = 4. Callers
    // must keep r <= c, or the index lands in the next column.
    return c*(c+1)/2 + r;
  }

  private int CalculateSize(int l)
  {
    // solve n * ( n + 1 ) = 2 * l

    int m = 2 * l;
    // Because n^2 <= n*(n+1) < (n+1)^2, floor(sqrt(2*l)) equals n whenever 2*l = n*(n+1). Example:
    // l = 6 gives m = 12, p = 3, and 3*4 = 12, so the order is 3. For l = 5, p = 3 and 12 != 10,
    // so -1 is returned.
    int p = (int) Math.Floor( Math.Sqrt( m ) );

    if ( p * ( p + 1 ) == m )
      return p;
    else 
      return -1;
  }

  // static methods

  /// <summary>
  /// Returns the negation of the matrix, -A.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Negate( DoubleComplexUpperTriMatrix A )
  {
    // The arithmetic helpers below all build new matrices from new packed vectors.
    return -A;
  }

  /// <summary>
  /// Returns the sum of the two matrices, A + B.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Add( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    return A + B;
  }

  /// <summary>
  /// Returns the sum of a matrix and a scalar, A + s.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Add( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return A + s;
  }

  /// <summary>
  /// Returns the sum of a matrix and a scalar, s + A.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Add( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    return A + s;
  }
  
  /// <summary>
  /// Returns the difference of two matrices, A - B.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Subtract( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    return A - B;
  }

  /// <summary>
  /// Returns the difference of a matrix and a scalar, A - s.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Subtract( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return A - s;
  }

  /// <summary>
  /// Returns the difference of a matrix and a scalar, s - A.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Subtract( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    return s - A;
  }

  /// <summary>
  /// Returns the element-by-element product of two matrices.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Multiply( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    return A * B;
  }

  /// <summary>
  /// Returns the product of a matrix and a scalar, A * s.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Multiply( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return s * A;
  }

  /// <summary>
  /// Returns the product of a matrix and a scalar, s * A.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Multiply( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    return s * A;
  }

  /// <summary>
  /// Returns the element-by-element quotient of two matrices.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Divide( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    return A / B;
  }

  /// <summary>
  /// Returns the quotient of a matrix and a scalar, A / s.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Divide( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return A / s;
  }

  /// <summary>
  /// Returns the quotient of a matrix and a scalar, s / A.
  /// </summary>
  public static DoubleComplexUpperTriMatrix Divide( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    return s / A;
  }

  // casts

  public static implicit operator DoubleComplexUpperTriMatrix( FloatComplexUpperTriMatrix A )
  {
    // The data vector is handed straight to the internal constructor with no length check. This
    // relies on a conversion from the source vector type to DoubleComplexVector.
    return new DoubleComplexUpperTriMatrix( A.DataVector, A.Rows, false );
  }

  public static implicit operator DoubleComplexUpperTriMatrix( DoubleUpperTriMatrix A )
  {
    return new DoubleComplexUpperTriMatrix( A.DataVector, A.Rows, false );
  }

  // operators

  public static bool operator == ( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    // If both are null, or both are same instance, return true.
    if ( (object) A == null )
    {
      // When A is null, the result is true only if B is also null. When A is not null, Equals
      // handles a null B by returning false.
      return ( (object) B == null );
    }

    return A.Equals( B );
  }

  public static bool operator != ( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    return !( A == B );
  }

  public static DoubleComplexUpperTriMatrix operator + ( DoubleComplexUpperTriMatrix A )
  {
    // Unary plus returns the same instance, not a copy.
    return A;
  }

  public static DoubleComplexUpperTriMatrix operator - ( DoubleComplexUpperTriMatrix A )
  {
    return new DoubleComplexUpperTriMatrix(-A.dataVector_, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator + ( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw new MismatchedSizeException( "Adding upper triangular matrices", A.order_, B.order_ );

    return new DoubleComplexUpperTriMatrix( A.dataVector_ + B.dataVector_, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator + ( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    // The scalar is added only to the stored entries. Positions below the diagonal stay zero, so
    // this is not a full-matrix A + s.
    return new DoubleComplexUpperTriMatrix( A.dataVector_ + s , A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator + ( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    return A + s;
  }

  public static DoubleComplexUpperTriMatrix operator - ( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw new MismatchedSizeException( "Subtracting upper triangular matrices", A.order_, B.order_ );

    return new DoubleComplexUpperTriMatrix( A.dataVector_ - B.dataVector_, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator - ( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return new DoubleComplexUpperTriMatrix( A.dataVector_ - s, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator - ( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    // Only the stored upper entries become s - a. Positions below the diagonal still read as zero.
    return new DoubleComplexUpperTriMatrix( s - A.dataVector_, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator * ( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw new MismatchedSizeException( "Multiplying upper triangular matrices", A.order_, B.order_ );

    // The product is element-wise over the packed entries, not a matrix product. Upper triangular
    // form is kept because the zeros are not stored.
    return new DoubleComplexUpperTriMatrix( A.dataVector_ * B.dataVector_, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator * ( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return new DoubleComplexUpperTriMatrix( A.dataVector_ * s, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator * ( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
    return A * s;
  }

  public static DoubleComplexUpperTriMatrix operator / ( DoubleComplexUpperTriMatrix A, DoubleComplexUpperTriMatrix B )
  {
    if ( A.order_ != B.order_ )
      throw new MismatchedSizeException( "Dividing upper triangular matrices", A.order_, B.order_ );

    // Division is element-wise over the stored entries only. Positions below the diagonal are
    // never divided, so 0/0 never arises there.
    return new DoubleComplexUpperTriMatrix( A.dataVector_ / B.dataVector_, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator / ( DoubleComplexUpperTriMatrix A, DoubleComplex s )
  {
    return new DoubleComplexUpperTriMatrix( A.dataVector_ / s, A.order_, false );
  }

  public static DoubleComplexUpperTriMatrix operator / ( DoubleComplex s, DoubleComplexUpperTriMatrix A )
  {
      // Each stored entry becomes s divided by that entry. Positions below the diagonal still read
      // as zero.
      return new DoubleComplexUpperTriMatrix( s / A.dataVector_, A.order_, false );
  }

  private static LicenseChecker license = new LicenseChecker();
  }

}
