using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{   
  /// <summary>Double-precision, Hermitian complex matrix. </summary>
  [Serializable]
  public class DoubleHermitianMatrix : ICloneable, ISerializable
  {
    const string DataName = "Data";
    const string OrderName = "Order";

    ///<summary>Creates an empty matrix.</summary>
    public DoubleHermitianMatrix( int order )
    {
      order_ = order;
      // Packed storage keeps only the upper triangle column by column, so order n needs n(n+1)/2
      // entries; for order 4 that is 10.
      dataVector_ = new DoubleComplexVector( order_ * (order_+1)/2 );
    }

    ///<summary>
    /// Creates a new Hermitian matrix from a vector.
    ///</summary>
    /// <exception cref="MatrixNotSquareException">When the order 
    /// of a Hermitian matrix of length <paramref name="data"/> 
    /// cannot be determined.
    /// </exception>
    public DoubleHermitianMatrix( DoubleComplexVector data )
    {
      // The length must be a triangular number; for example 10 gives order 4, while 8 gives -1 and
      // is rejected below.
      order_ = CalculateSize( data.Length );

      if ( order_ == -1 )
      {
        string msg = String.Format( 
          "Vector of length {0} cannot be made into a " +
          "square Hermitian matrix.", data.Length, order_ );

        throw new MatrixNotSquareException( msg );
      }

      // The vector is stored by reference, not copied, so later changes to it show up in this
      // matrix.
      dataVector_ = data;
    }

    ///<summary>
    /// Creates a new Hermitian matrix from the supplied vector
    /// <paramref name="data"/> by reading it from left-to-right, 
    /// top-to-bottom.
    ///</summary>
    /// <exception cref="MatrixNotSquareException">When the specified
    /// vector <paramref name="data"/> cannot be made into a square
    /// matrix.
    /// </exception>
    public DoubleHermitianMatrix( DoubleComplexVector data, int order )
    {
      order_ = order;
      dataVector_ = data;

      // The last packed entry (n-1,n-1) sits at index n(n+1)/2 - 1, so the vector needs at least
      // n(n+1)/2 entries; a longer vector is accepted and its extra tail is ignored.
      if ( dataVector_.Length < DataIndex( order_-1, order_-1 )+1 )
      {
        string msg = String.Format( 
          "Vector of length {0} cannot be made into a " +
          "square {1}x{1} Hermitian matrix.", 
          dataVector_.Length, order_ );

        throw new MatrixNotSquareException( msg );
      }
    }

    ///<summary>
    /// Creates a new Hermitian matrix from the supplied vector
    /// <paramref name="data"/> by reading it from left-to-right, 
    /// top-to-bottom.
    ///</summary>
    /// <remarks>
    /// This is an internal method.  The method does not check
    /// to make sure that the <paramref name="data"/> and
    /// <paramref name="order"/> variables are consistent --- 
    /// it assumes that this test has been done elsewhere and the
    /// data is guaranteed to be consistent.
    /// </remarks>
    internal DoubleHermitianMatrix( DoubleComplexVector data, int order, 
      bool check )
    {
      // No length check is done here; callers must pass a vector of at least order(order+1)/2
      // entries.
      dataVector_ = data;
      order_ = order;
    }

    /// <summary>
    /// Creates a new Hermitian matrix by copying the upper 
    /// triangular part of the supplied matrix.
    /// </summary>
    /// <exception cref="MatrixNotSquareException">When the specified
    /// matrix cannot be made into a square matrix.
    /// </exception>
    public DoubleHermitianMatrix( DoubleComplexMatrix A )
    {
      if ( A.Rows != A.Cols )
      {
        throw new MatrixNotSquareException( 
          "Non-square matrix cannot be made into a square " + 
          "triangular matrix." );
      }

      // Rows*(Rows-1)/2 + Cols equals n(n+1)/2 because Rows equals Cols here; for n = 3 that is 3
      // + 3 = 6.
      dataVector_ = new DoubleComplexVector( 
        A.Rows*(A.Rows-1)/2 +  A.Cols );

      order_ = A.Rows;
      int dataIdx = 0;

      // Walking each column from row 0 down to the diagonal fills the packed vector in the same
      // order that DataIndex reads it back.
      for ( int col = 0; col < A.Cols; col++ ) 
      {
        for ( int i = 0; i <= col; i++ )
        {
          // Only the upper triangle of A is read, so values below the diagonal of A are dropped
          // even if they are not the conjugates of the upper ones.
          dataVector_[ dataIdx++ ] = A[ i, col ];
        }
      }
    }    

    ///<summary>Deserialization constructor.</summary>
    public DoubleHermitianMatrix( SerializationInfo si, 
      StreamingContext ctx )
    {
      // The order is read first because the length check below needs it.
      order_ = (int) si.GetValue( OrderName, typeof( int ) );
      dataVector_ = new DoubleComplexVector( si, ctx );
      
      // As in the public vector constructor, a deserialized vector must have at least the packed
      // length; GetObjectData writes the whole vector, which may be longer.
      if ( dataVector_.Length <
        DataIndex( order_-1, order_-1 )+1 )
      {
        string msg = String.Format( 
          "Vector of length {0} cannot be made into a " +
          "{1}x{1} Hermitianal matrix.", 
          dataVector_.Length, order_ );

        throw new MatrixNotSquareException( msg );
      }
    }

    ///<summary>Number of rows of this matrix.</summary>
    public int Rows { get { return order_; } }

    ///<summary>Number of columns of this matrix.</summary>
    public int Cols { get { return order_; } }
    
    ///<summary>Order of this matrix.</summary>
    public int Order { get { return order_; } }

    /// <summary>
    /// Direct access to the <see cref="DoubleComplexVector" /> that 
    /// holds the data, stored in packed column major order.
    /// </summary>
    public DoubleComplexVector DataVector 
    {
      get 
      { 
        return dataVector_;
      }
      set
      {
        dataVector_ = value;
      }
    }

    ///<summary>Allows access to the specified element.</summary>
    public DoubleComplex this[int row, int col] 
    {
      get  
      {
        // Negative indices are not checked here; DataIndex turns them into some packed position,
        // or an error comes from the vector indexer.
        if ( row >= order_ || col >= order_)
        {
          string msg = 
            String.Format( "({0},{1}) is out of bounds.", row, col );

          throw new IndexOutOfRangeException( msg );
        }

        // Only the upper triangle is stored; an entry below the diagonal is the conjugate of its
        // mirror entry, because A[i,j] = conj(A[j,i]).
        if ( row <= col ) 
        {
          return dataVector_[ DataIndex( row, col ) ];
        }
        else
        {
          return NMathFunctions.Conj( dataVector_[ 
            DataIndex( row, col ) ] );
        }
      }
      set 
      {
        if ( row >= order_ || col >= order_)
        {
          string msg = 
            String.Format( "({0},{1}) is out of bounds.", row, col );

          throw new IndexOutOfRangeException( msg );
        }

        if ( row <= col ) 
        {
          dataVector_[ DataIndex( row, col ) ] = value;
        }
        else
        {
          // Writing below the diagonal stores the conjugate in the mirror slot, so setting (i,j)
          // also changes (j,i), keeping the matrix Hermitian.
          dataVector_[ DataIndex( row, col ) ] = 
            NMathFunctions.Conj( value );
        }
      }
    }

    /// <summary>Changes the size of the matrix.</summary>
    /// <remarks>
    /// Any newly allocated elements are not initialized.
    ///</remarks>
    public void Resize( int order )  
    {
      order_ = order;
      // The vector is resized to the packed length n(n+1)/2 for the new order.
      dataVector_.Resize( DataIndex( order_-1, order_-1 )+1 );
    }

    ///<summary>Makes a deep copy of this matrix.</summary>
    public object Clone()  
    {
      // The cloned vector already has the right length, so the unchecked constructor is enough.
      return new DoubleHermitianMatrix( (DoubleComplexVector) 
        dataVector_.Clone(), order_, false );
    }

    ///<summary>
    /// Makes this matrix a deep copy of itself.  Use this method 
    /// after your matrix has been shallowly copied (when you've 
    /// used the ordinary assignment statment <b>=</b> to copy a
    /// matrix) and you're about to modify the contents of the 
    /// matrix and you don't wish tomodify the source of the shallow 
    /// copy as well.  If you're not sure if you've copied shallowly 
    /// or deeply use this method anyway.  The cost of an extra deep 
    /// copy is much less than the cost of accidentally modifying a 
    /// matrix you didn't mean to.
    ///</summary>
    public void DeepenThisCopy()
    {
      // After this the matrix no longer shares storage with any shallow copy made earlier.
      dataVector_ = (DoubleComplexVector) dataVector_.Clone();
    }

    ///<summary>
    /// Returns a copy of this matrix that shares its data block 
    /// with the original and is thus very efficient.  Useful for 
    /// fast passing of matrices as arguments without exposing data 
    /// since any modification to the shallow copy or the original 
    /// matrix will affect the other.  Use with caution.
    ///</summary>
    public DoubleHermitianMatrix ShallowCopy() 
    {
      // Both matrices share the same vector; writing through either one changes the other.
      return new DoubleHermitianMatrix( dataVector_, order_, false );
    }

    ///<summary>
    /// Returns the leading <paramref name="k"/>x<paramref name="k"/>
    /// submatrix of this matrix.
    ///</summary>
    public DoubleHermitianMatrix LeadingSubmatrix( int k )
    {
      if ( k > order_ ) 
      {
        string msg = String.Format( 
          "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix", k, 
          order_ );
        
        throw new IndexOutOfRangeException( msg );
      }

      // Because packing is column by column, the leading k x k block is exactly the first k(k+1)/2
      // entries, so a range view is taken without copying. Negative k is not rejected here.
      return new DoubleHermitianMatrix( 
        dataVector_[ new Range( 0, DataIndex(k-1, k-1) ) ], k, false );
    }
    
    ///<summary>Converts this matrix to a human-readable string.</summary>
    public override string ToString () 
    {
      return FormatMatrix( false, null );
    }

    ///<summary>
    /// Converts this matrix to a human-readable string where 
    /// <paramref name="formatString"/> applies to each element.
    ///</summary>
    public string ToString(string formatString) 
    {
      return FormatMatrix( true, formatString );
    }

    ///<summary>Tests for equality with another matrix.</summary>
    public override bool Equals (object o) 
    {
      if ( o == null || (o.GetType() != GetType()) )
      {
        return false;
      }

      DoubleHermitianMatrix dM = (DoubleHermitianMatrix) o;

      if ( dM.order_ != order_)
      {
        return false;
      }

      // Equality compares the packed vectors, so two matrices are equal only if their stored upper
      // triangles match.
      return dataVector_.Equals( dM.DataVector );
    }

    ///<summary>Returns a hash code of this matrix.</summary>
    public override int GetHashCode() 
    {
      int code = dataVector_.GetHashCode();
      // The order is mixed into the hash so that it agrees with Equals, which also compares
      // orders.
      code ^= order_;
      return code;
    }
    
    ///<summary>Serialization support.</summary>
    public void GetObjectData( SerializationInfo si, StreamingContext ctx)
    {
      si.AddValue( OrderName, order_, order_.GetType() );
      // The vector writes its own entries into the same SerializationInfo; the deserialization
      // constructor reads them back by building a vector from that info.
      dataVector_.GetObjectData( si, ctx );
    }

    string FormatMatrix(bool useFormatString, string formatString) 
    {
      StringBuilder strBuilder = new StringBuilder();
        
      string szStr = String.Format( "{0}x{1} [ ", order_, order_ );
      strBuilder.Append( szStr );

      for (int i = 0; i < order_; i++ ) 
      {
        for (int j = 0; j < order_; j++ ) 
        {
          if ( useFormatString ) 
          {
            // The full n x n matrix is printed, so entries below the diagonal appear as conjugates
            // through the indexer.
            strBuilder.Append(this[i, j].ToString(formatString));
          }
          else 
          {
            strBuilder.Append( this[i,j] );
          }

          strBuilder.Append( ' ' );
          // An extra space goes after each row except the last, which marks where rows end in the
          // one-line output.
          if ( j == order_-1 && i < order_ - 1 ) strBuilder.Append( ' ' );
        }
      }
      strBuilder.Append ( ']' );
      return strBuilder.ToString();
    }

    /// <summary>
    /// For r &lt;= c the index is c(c+1)/2 + r; for example (1,2) gives 3 + 1 = 4. When r &gt; c
    /// the indices are swapped, so both (r,c) and (c,r) map to the same slot.
    /// </summary>
    int DataIndex( int r, int c )
    {
      if ( r <= c )
      {
        return c*(c+1)/2 + r;
      }
      else
      {
        return DataIndex( c, r );
      }
    }

    /// <summary>
    /// This inverts l = s(s+1)/2. The floor of sqrt(2l) is the only candidate for s; for example l
    /// = 6 gives s = 3, since 3*4 = 12. Any l that is not triangular returns -1.
    /// </summary>
    int CalculateSize( int l )
    {
      int twoLength = 2 * l;
      int s = (int) Math.Floor( Math.Sqrt( twoLength ) );

      if ( s*(s+1) == 2 * l ) return s;
      else return -1;
    }

    ///<summary>
    /// The diagonal entries of the Hermitian matrix
    /// are forced to be real.  Their imaginary parts are ignored.
    ///</summary>
    public void MakeDiagonalReal()
    {
      MatrixDotNetBlas.PackedMakeDiagonalReal( order_, 
        dataVector_.DataBlock, dataVector_.Stride );
    }

    internal bool IsDiagonalReal()
    {
      return MatrixDotNetBlas.PackedIsDiagonalReal( order_, 
        dataVector_.DataBlock, dataVector_.Stride );
    }

    ///<summary>
    /// Returns a new Hermitian matrix that is the transpose of 
    /// this Hermitian matrix.
    ///</summary>
    public DoubleHermitianMatrix Transpose()
    {
      DoubleComplexVector vOut = new DoubleComplexVector( 
        dataVector_.Length );

      MatrixDotNetBlas.Transpose( dataVector_.Length, 
        dataVector_.DataBlock, dataVector_.Stride, vOut.DataBlock );

      // The checked constructor verifies that the transposed vector has enough entries for the
      // order.
      return new DoubleHermitianMatrix( vOut, order_);
    }

    #region Negation operators

    ///<summary>Returns the negation of <paramref name="A"/>.</summary>
    public static DoubleHermitianMatrix Negate( DoubleHermitianMatrix A )
    { return -A; }

    #endregion

    #region Addition operators

    ///<summary>Returns the matrix sum of <paramref name="A"/> and 
    ///<paramref name="B"/>.
    ///</summary>
    public static DoubleHermitianMatrix Add( DoubleHermitianMatrix A, 
      DoubleHermitianMatrix B )
    { return A + B; }

    #endregion

    #region Subtraction operators

    ///<summary>Returns the matrix difference of <paramref name="A"/> and 
    ///<paramref name="B"/>.
    ///</summary>
    public static DoubleHermitianMatrix Subtract( DoubleHermitianMatrix A, 
      DoubleHermitianMatrix B )
    { return A - B; }

    #endregion

    #region Multiplication operators

    ///<summary>Returns the element-wise product of <paramref name="A"/> and 
    ///<paramref name="B"/>.
    ///</summary>
    public static DoubleHermitianMatrix Multiply( 
      DoubleHermitianMatrix A, DoubleHermitianMatrix B )
    { return A*B; }

    ///<summary>
    /// Scalar multiplication.  Returns <paramref name="A"/> 
    /// multipled by scalar <paramref name="s"/>.
    ///</summary>
    public static DoubleHermitianMatrix Multiply( 
      DoubleHermitianMatrix A, DoubleComplex s )
    { return s*A; }

    ///<summary>
    /// Scalar multiplication.  Returns <paramref name="A"/> 
    /// multipled by scalar <paramref name="s"/>.
    ///</summary>
    public static DoubleHermitianMatrix Multiply( 
      DoubleComplex s, DoubleHermitianMatrix A )
    { return s*A; }

    #endregion

    #region Division operators

    ///<summary>Element-wise division of <paramref name="A"/> and 
    ///<paramref name="B"/>.
    ///</summary>
    public static DoubleHermitianMatrix Divide( 
      DoubleHermitianMatrix A, DoubleHermitianMatrix B )
    { return A/B; }

    ///<summary>
    /// Scalar division.  Returns <paramref name="A"/> divided
    /// by scalar <paramref name="s"/>.
    ///</summary>
    public static DoubleHermitianMatrix Divide( 
      DoubleHermitianMatrix A, DoubleComplex s )
    { return A/s; }

    ///<summary>
    /// Scalar division.  Returns scalar <paramref name="s"/> 
    /// divided by <paramref name="A"/>.
    ///</summary>
    public static DoubleHermitianMatrix Divide( 
      DoubleComplex s, DoubleHermitianMatrix A )
    { return s/A; }

    #endregion

    #region Widening conversions
    ///<summary>Widens a <see cref="DoubleSymmetricMatrix" /> to a
    /// <see cref="DoubleHermitianMatrix" /> .</summary>
    public static implicit operator DoubleHermitianMatrix(
      DoubleSymmetricMatrix A )
    {
      // The order is worked out from the packed length, so the source data must also be packed
      // n(n+1)/2 upper storage.
      return new DoubleHermitianMatrix( 
        (DoubleComplexVector) A.DataVector );
    }
    ///<summary>Widens a <see cref="FloatHermitianMatrix" /> to a
    /// <see cref="DoubleHermitianMatrix" />.</summary>
    public static implicit operator DoubleHermitianMatrix(
      FloatHermitianMatrix A )
    {
      return new DoubleHermitianMatrix( 
        (DoubleComplexVector) A.DataVector );
    }
    #endregion

    #region Unary operators

    ///<summary>The Unary + operator, returns
    ///<paramref name="A"/>.
    ///</summary>
    public static DoubleHermitianMatrix operator + (DoubleHermitianMatrix A)
    { return A; }

    ///<summary>The Unary - operator, returns the (deep) negation of
    ///<paramref name="A"/>.
    ///</summary>
    public static DoubleHermitianMatrix operator - (DoubleHermitianMatrix A)
    { return new DoubleHermitianMatrix(-A.dataVector_, A.order_); }

    #endregion

    #region Equality operators

    ///<summary>The Equals operator.</summary> 
    public static bool operator == (DoubleHermitianMatrix A, DoubleHermitianMatrix B)
    {
      // The casts to object avoid calling this operator again, which would recurse; two nulls
      // compare equal.
      if ((object)A == null) return (object)B == null;
      return A.Equals(B);
    }

    ///<summary>The Not Equals operator.</summary>
    public static bool operator != (DoubleHermitianMatrix A, DoubleHermitianMatrix B)
    {
      return !(A == B);
    }

    #endregion

    #region Binary Operators

    ///<summary>
    /// Addition operator.  Returns the matrix sum of <paramref name="A"/>
    /// and <paramref name="B"/>.
    ///</summary>
    /// <exception cref="MismatchedSizeException">When <paramref name="A"/>
    /// and <paramref name="B"/> have different orders.
    /// </exception>
    public static DoubleHermitianMatrix operator + 
      (DoubleHermitianMatrix A, DoubleHermitianMatrix B)
    { 
      if ( A.order_ != B.order_ )
      {
        throw new MismatchedSizeException(
          "Adding lower Hermitian matrices", A.order_, B.order_  );
      }

      // The sum is taken entry by entry on the packed storage, which is only valid when both
      // orders match.
      return new DoubleHermitianMatrix( A.dataVector_ +
        B.dataVector_ , A.order_ ); 
    }

    ///<summary>
    /// Subtraction operator.  Returns the matrix difference of <paramref name="A"/>
    /// and <paramref name="B"/>.
    ///</summary>
    /// <exception cref="MismatchedSizeException">When <paramref name="A"/>
    /// and <paramref name="B"/> have different orders.
    /// </exception>
    public static DoubleHermitianMatrix operator - 
      (DoubleHermitianMatrix A, DoubleHermitianMatrix B)
    { 
      if ( A.order_ != B.order_ )
      {
        throw new MismatchedSizeException(
          "Subtracting lower Hermitian matrices", A.order_, B.order_  );
      }

      return new DoubleHermitianMatrix( A.dataVector_ - 
        B.dataVector_ , A.order_ ); 
    }

    ///<summary>
    /// Multiplication operator.  Returns the element-wise product of 
    /// <paramref name="A"/> and <paramref name="B"/>.
    ///</summary>
    /// <exception cref="MismatchedSizeException">When <paramref name="A"/> and 
    /// <paramref name="B"/> have different orders.
    /// </exception>
    public static DoubleHermitianMatrix operator * 
      (DoubleHermitianMatrix A, DoubleHermitianMatrix B)
    { 
      if ( A.order_ != B.order_ )
      {
        throw new MismatchedSizeException(
          "Multiplying lower Hermitian matrices", A.order_, B.order_  );
      }

      // This multiplies the packed entries one by one; it is not the matrix product of A and B.
      return new DoubleHermitianMatrix( A.dataVector_ * 
        B.dataVector_ , A.order_ ); 
    }

    ///<summary>
    /// Scalar multiplication operator.  Returns <paramref name="A"/>
    /// multiplied by scalar <paramref name="s"/>.
    ///</summary>
    public static DoubleHermitianMatrix operator *
      (DoubleHermitianMatrix A, DoubleComplex s)
    { return new DoubleHermitianMatrix( A.dataVector_ * s, 
      A.order_ ); }

    ///<summary>
    /// Scalar multiplication operator.  Returns <paramref name="A"/>
    /// multiplied by scalar <paramref name="s"/>.
    ///</summary>
    public static DoubleHermitianMatrix operator *
      (DoubleComplex s, DoubleHermitianMatrix A)
    { return A*s; }

    ///<summary>
    /// Division operator.  Returns the element-wise division of 
    /// <paramref name="A"/> by <paramref name="B"/>.
    ///</summary>
    /// <exception cref="MismatchedSizeException">When <paramref name="A"/> and 
    /// <paramref name="B"/> have different orders.
    /// </exception>
    public static DoubleHermitianMatrix operator / 
      (DoubleHermitianMatrix A, DoubleHermitianMatrix B)
    { 
      if ( A.order_ != B.order_ )
      {
        throw new MismatchedSizeException(
          "Dividing lower Hermitian matrices", A.order_, B.order_  );
      }

      // This divides the packed entries one by one, so a zero anywhere in B's upper triangle
      // affects the result.
      return new DoubleHermitianMatrix( A.dataVector_ / B.dataVector_ , A.order_ ); 
    }

    ///<summary>
    /// Scalar division operator.  Returns <paramref name="A"/>
    /// divided by scalar <paramref name="s"/>.
    ///</summary>
    public static DoubleHermitianMatrix operator /
      (DoubleHermitianMatrix A, DoubleComplex s)
    { return new DoubleHermitianMatrix( A.dataVector_ / s, A.order_ ); }

    ///<summary>
    /// Scalar division operator.  Returns scalar <paramref name="s"/>
    /// divided by <paramref name="A"/>.
    ///</summary>
    public static DoubleHermitianMatrix operator /
      (DoubleComplex s, DoubleHermitianMatrix A)
    { return new DoubleHermitianMatrix( s / A.dataVector_, A.order_ ); }

    #endregion

    int order_;
    DoubleComplexVector dataVector_;

    private static LicenseChecker license = new LicenseChecker();
  }
}
