using System;
using System.Text;
using System.Runtime.Serialization;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
	#region class FloatComplexUpperTriMatrix
  /// <summary>
  /// - Serializable
  /// </summary>
	[Serializable]
  public class FloatComplexUpperTriMatrix : ICloneable, ISerializable
  {
    /// <summary>
    /// Storage is column-major packed upper triangle: column c holds rows 0..c, and an order n
    /// matrix needs n(n+1)/2 elements.
    /// </summary>
    private const string DataName = "Data";
    private const string OrderName = "Order";
    private int order_;
    private FloatComplexVector dataVector_;


    //=========================================================================
    /// <summary>
    /// Constructor to create matrix.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix(int order)
    {
      order_ = order;
      // DataIndex(n-1, n-1) + 1 is n(n+1)/2, so order 4 allocates 10 elements. Order 0 gives
      // (-1*0)/2 - 1 + 1 = 0 elements.
      dataVector_ = new FloatComplexVector( DataIndex(order_-1, order_-1) + 1 );
    }

    //=========================================================================
    /// <summary>
    /// Constructor to create matrix from FloatComplexVector.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix(FloatComplexVector data)
    {
      // The length must be triangular: 6 gives order 3, while 5 matches no order and yields -1.
      order_ = CalculateSize( data.Length );

      if (order_ == -1)
      {
        string s = 
          String.Format("Vector of length {0} cannot be made into a square " +
            "triangular matrix.", data.Length, order_);
  
        throw new MatrixNotSquareException(s);
      }

      // The vector is stored as given, not copied, so later writes through either reference are
      // seen by both.
      dataVector_ = data;
    }

    //=========================================================================
    /// <summary>
    /// Constructor to create matrix from FloatComplexVector.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix(FloatComplexVector data, int order)
    {
      order_ = order;
      dataVector_ = data;

      // Only a minimum length is enforced. A longer vector is accepted and its extra elements lie
      // outside every (row, col) index.
      if (dataVector_.Length < DataIndex(order_-1, order_-1) + 1)
      {
        string s =
          String.Format("Vector of length {0} cannot be made into a square " +
          "{1}x{1} triangular matrix.", dataVector_.Length, order_);

        throw new MatrixNotSquareException(s);
      }
    }

    //=========================================================================
    /// <summary>
    /// Internal constructor to create a new matrix that shares the data of
    /// an existing matrix.
    /// </summary>
    //=========================================================================
    internal FloatComplexUpperTriMatrix(FloatComplexVector data, int order,
      bool check)
    {
      // No length check is made here. Callers must pass a vector of at least order(order+1)/2
      // elements. The vector is shared, not copied.
      dataVector_ = data;
      order_ = order;
    }

    //=========================================================================
    /// <summary>
    /// Copy constructor to create 2D upper triangular matrix from a 2D general matrix
    /// without alias.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix(FloatComplexMatrix A)
    {
      string s;
      if (A.Rows != A.Cols)
      {
        s = "Non-square matrix cannot be made into a square triangular matrix.";
        throw new MatrixNotSquareException(s);
      }
      
      // For a square A this is n(n-1)/2 + n = n(n+1)/2 elements.
      dataVector_ = 
        new FloatComplexVector( A.Rows*(A.Rows-1)/2 + A.Cols );
      order_ = A.Rows;

      // The column-then-row loop writes in packed order, so index always equals DataIndex(i, j)
      // at each store. Elements below the diagonal of A are ignored.
      int index = 0;
      for (int j=0; j<A.Cols; j++)
      {
        for (int i=0; i<=j; i++)
        {
          dataVector_[index++] = A[i,j];
        }
      }
    }

    //=========================================================================
    /// <summary>
    /// Create an upper triangular matrix from the upper triangular part
    /// of a 2D general matrix.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix(FloatComplexMatrix A, int order)
    {
      // A may be non-square. The leading block is limited to the smaller of its two dimensions
      // before the requested order is checked.
      order_ = (A.Rows < A.Cols ? A.Rows : A.Cols);

      string s;
      if (order > order_)
      {
        s = string.Format("{0} x {0} leading submatrix is out of bounds.", order);
        throw new IndexOutOfRangeException(s);	
      }

      order_ = order;
      dataVector_ = new FloatComplexVector(order_*(order_-1)/2 + order_);
      int index = 0;
      for (int j=0; j<order_; j++)
      {
        for (int i=0; i<=j; i++)
        {
          dataVector_[index++] = A[i,j];
        }
      }
    }

    /// <summary>
    /// A's data vector is used directly and shared, not copied. It goes through the length check of
    /// the (data, order) constructor.
    /// </summary>
    public FloatComplexUpperTriMatrix(FloatHermitianMatrix A)
      : this(A.DataVector, A.Order)
    {}

    //=========================================================================
    /// <summary>
    /// Constructor for serializing.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix( SerializationInfo si,
      StreamingContext ctx)
    {
      // Reads back the entries written by GetObjectData: the order under "Order", then the
      // vector's own entries.
      order_ = (int) si.GetValue(OrderName, typeof(int) );
      dataVector_ = new FloatComplexVector(si, ctx);
      // As in the (data, order) constructor, this requires a large enough length, so padded data
      // that GetObjectData wrote is accepted.
      if ( dataVector_.Length < DataIndex(order_-1, order_-1) + 1 )
      {
        string s = 
          String.Format("Vector of length {0} cannot be made into a square " +
          "{1}x{1} triangular matrix.", dataVector_.Length, order_);
        
        throw new MatrixNotSquareException(s);
      }
    }

    //=========================================================================
    /// <summary>
    /// Matrix's number of rows.
    /// </summary>
    //=========================================================================
    public int Rows { get { return order_; } }

    //=========================================================================
    /// <summary>
    /// Matrix's number of columns.
    /// </summary>
    //=========================================================================
    public int Cols { get { return order_; } }

    //=========================================================================
    /// <summary>
    /// Matrix order.
    /// </summary>
    //=========================================================================
    public int Order { get { return order_; } }

    //=========================================================================
    /// <summary>
    /// Matrix's data as a vector, read-only.
    /// </summary>
    //=========================================================================
    public FloatComplexVector DataVector { get { return dataVector_; } }

    //=========================================================================
    /// <summary>
    /// Provides access to the (r,c) element of the matrix. Readonly unless
    /// (r,c) is in the upper triangular part of the matrix.
    /// </summary>
    //=========================================================================
    public FloatComplex this[int row, int col]
    {
      // Readable anywhere in the matrix.
      get
      {
        // Indices at or past the order are rejected here.
        if (row >= order_ || col >= order_)
        {
          string s = string.Format("({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException(s);
        }

        // Lower-triangle elements are not stored. They read as zero without touching the data
        // vector.
        if (row > col)
          return (FloatComplex)0f;   // Lower triangular part of matrix

        return dataVector_[DataIndex(row, col)];
      }

      // Only writable in the upper triangular part.
      set
      {
        if (row >= order_ || col >= order_)
        {
          string s = string.Format("({0},{1}) is out of bounds.", row, col);
          throw new IndexOutOfRangeException(s);
        }

        // Writing zero below the diagonal is accepted as a no-op, so code that fills every element
        // of a full matrix still works. Any nonzero value there throws.
        if ( row > col )
        {
          if (value != (FloatComplex)0f)
          {
            string s = 
              String.Format("({0},{1}) is outside the upper triangular region " +
              "of the matrix.", row, col);
        
            throw new NonModifiableElementException(s);
          }
        }
   
        else
          dataVector_[DataIndex(row, col)] = value;
      }
    }

    //=========================================================================
    /// <summary>
    /// Returns a copy of 'this' FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public object Clone()
    {
      // The vector is cloned, so the copy and this matrix no longer share storage.
      return new FloatComplexUpperTriMatrix( 
        (FloatComplexVector) dataVector_.Clone(), order_, false);
    }

    //=========================================================================
    /// <summary>
    /// Makes 'this' FloatComplexUpperTriMatrix a deep copy of itself.
    /// </summary>
    //=========================================================================
    public void DeepenThisCopy()
    {
      // Replaces the vector with a private copy, so matrices made by ShallowCopy, Transpose or the
      // sharing constructors stop seeing this matrix's later writes.
      dataVector_ = (FloatComplexVector) dataVector_.Clone();
    }

    //=========================================================================
    /// <summary>
    /// Returns a shallow copy of 'this' FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix ShallowCopy()
    {
      // Shares the same vector, so element writes through either matrix appear in both.
      return new FloatComplexUpperTriMatrix( dataVector_, order_, false );
    }

    //=========================================================================
    /// <summary>
    /// Given an MxM FloatComplexUpperTriMatrix extract the leading subsquare matrix
    /// of size kxk.
    /// </summary>
    //=========================================================================
    public FloatComplexUpperTriMatrix LeadingSubmatrix(int k)
    {
      string s;
      if (k > order_)
      {
        s = string.Format("Cannot make a {0}x{0} submatrix from a {1}x{1} matrix",
          k, order_);
        throw new IndexOutOfRangeException(s);
      }

      // Because packing is column-major, the first k columns fill exactly the prefix
      // 0..k(k+1)/2-1. For k = 2 that is indices 0..2: (0,0), (0,1) and (1,1).
      FloatComplexVector v = dataVector_[new Range(0, DataIndex(k-1, k-1))];
    
      return new FloatComplexUpperTriMatrix(v, k, false);
    }

    //=========================================================================
    /// <summary>
    /// Resize the matrix.
    /// </summary>
    //=========================================================================
    public void Resize(int order)
    {
      // Packing by column keeps existing elements at the same (row, col) when the order grows,
      // since new columns are appended after the old ones. Shrinking keeps the leading block.
      order_ = order;
      dataVector_.Resize( DataIndex(order_-1, order_-1) + 1 );
    }

    //=========================================================================
    /// <summary>
    /// Provides an output representation of the object.
    /// </summary>
    //=========================================================================
    public override string ToString()
    {
      return FormatMatrix(false, null);
    }

    /// <summary>
    /// Provides a formatted output representation of the object.
    /// </summary>
    /// <param name="formatString">
    /// The format string applied to each element of the matrix.
    /// </param>
    public string ToString(string formatString)
    {
      return FormatMatrix(true, formatString);
    }

    //=========================================================================
    /// <summary>
    /// Equality operators.
    /// </summary>
    //=========================================================================
    public override bool Equals(object o)
    {
      // An exact type match is required, so an instance of a derived type never equals a base
      // instance.
      if ( o == null ||  o.GetType() != GetType() )
        return false;

      FloatComplexUpperTriMatrix M = (FloatComplexUpperTriMatrix) o;
      // Matrices of different order are unequal before the vectors are compared.
      if ( M.order_ != order_ )
        return false;

      // Defer to dataVector_
      return dataVector_.Equals(M.DataVector);
    }

    //=========================================================================
    /// <summary>
    /// Hash function.
    /// </summary>
    //=========================================================================
    public override int GetHashCode()
    {
      int h = dataVector_.GetHashCode();
      // The order is mixed into the vector hash. Equal matrices share both order and vector, so
      // their hashes agree.
      h ^= order_;

      return h;
    }

    //=========================================================================
    /// <summary>
    /// Custom serialization method.
    /// </summary>
    //=========================================================================
    public void GetObjectData(SerializationInfo si, StreamingContext ctx)
    {
      // Must stay in step with the serialization constructor, which reads the order under the same
      // name and then rebuilds the vector from the same info.
      si.AddValue(OrderName, order_, order_.GetType());
      dataVector_.GetObjectData(si, ctx);
    }

    //=========================================================================
    /// <summary>
    /// Transpose. Results in an FloatComplexLowerTriMatrix.
    /// </summary>
    //=========================================================================
    public FloatComplexLowerTriMatrix Transpose()
    {
      // The same packed vector is handed over and shared, not copied. Column-major upper storage
      // is read as the lower-triangular transpose.
      return new FloatComplexLowerTriMatrix(dataVector_, order_, false);
    }

    //=========================================================================
    // Private helper method for converting the matrix to a string.
    //=========================================================================
    private string FormatMatrix(bool useFormatString, string formatString)
    {
      // The default value stands in for the unstored zeros below the diagonal.
      FloatComplex zero = default(FloatComplex);
      
      StringBuilder SB = new StringBuilder();

      // Header string.
      string s = string.Format("{0}x{1} [ ", order_, order_);
      SB.Append( s );

      // Output is row by row. A 2x2 matrix with stored a, b, c prints as "2x2 [ a b  0 c ]": two
      // spaces separate rows and one space precedes the bracket.
      for (int i=0; i < order_; i++)
      {
        for (int j=0; j < order_; j++)
        {
          if (i > j)
            if ( useFormatString )
              SB.Append( zero.ToString(formatString) );
            else
              SB.Append( zero.ToString() );
          else
            if ( useFormatString )
              SB.Append( dataVector_[DataIndex(i, j)].ToString(formatString) );
            else
              SB.Append( dataVector_[DataIndex(i, j)].ToString() );
         
          // Every element is followed by one space. The row break adds a second one, except after
          // the last row.
          SB.Append(' ');
        
          // Add extra space after each row.
          if ( j == order_-1 && i < order_-1 )
            SB.Append(' ');
        }
      }

      SB.Append(']');

      return SB.ToString();
    }



    private int DataIndex(int r, int c)
    {
      // Worked values for order 3: (0,0)->0, (0,1)->1, (1,1)->2, (0,2)->3, (1,2)->4, (2,2)->5.
      return c*(c+1)/2 + r;
    }

    private int CalculateSize(int l)
    {
      // For length l = n(n+1)/2, 2l = n(n+1) lies between n² and (n+1)², so floor(sqrt(2l)) is n.
      // For l = 6, 2l is 12, the square root is about 3.46, and 3*4 = 12 gives order 3. For l = 0
      // the result is order 0.
      int size = 2*l;
      int order = (int) Math.Floor( Math.Sqrt( size ) );
      // The product check rejects non-triangular lengths. For l = 5, order is 3 and 3*4 is not 10,
      // so -1 is returned.
      if ( order*(order+1) == size )
        return order;
      else
        return -1;
    }



    //=========================================================================
    // Operator services.
    // Unary negation, addition, subtraction, multiplication are closed for 
    // UpperTriMatrix. Division is not.
    //=========================================================================

    //=========================================================================
    /// <summary>
    /// Unary negation. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix Negate(FloatComplexUpperTriMatrix A)
    {
      // Negation, addition, subtraction, multiplication and division all work element-wise on the
      // stored entries only. Each returns a new matrix over a new vector.
      return -A;
    }

    //=========================================================================
    /// <summary>
    /// Matrix addition. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix Add(
      FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      return A + B;
    }
    public static FloatComplexUpperTriMatrix Add(
      FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      return A + s;
    }
    public static FloatComplexUpperTriMatrix Add(
      FloatComplex s, 
      FloatComplexUpperTriMatrix A)
    {
      return A + s;
    }

    //=========================================================================
    /// <summary>
    /// Matrix subtraction. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix Subtract(FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      return A - B;
    }
    public static FloatComplexUpperTriMatrix Subtract(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      return A - s;
    }
    public static FloatComplexUpperTriMatrix Subtract(FloatComplex s, 
      FloatComplexUpperTriMatrix A)
    {
      return s - A;
    }
    
    //=========================================================================
    /// <summary>
    /// Matrix multiplication. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix Multiply(FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      return A*B;
    }
    public static FloatComplexUpperTriMatrix Multiply(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      // Scalar multiplication commutes, so both overloads share one operator.
      return s*A;
    }
    public static FloatComplexUpperTriMatrix Multiply(FloatComplex s, 
      FloatComplexUpperTriMatrix A)
    {
      return s*A;
    }
    
    //=========================================================================
    /// <summary>
    /// Matrix division. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix Divide(FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      return A/B;
    }
    public static FloatComplexUpperTriMatrix Divide(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      return A/s;
    }
    public static FloatComplexUpperTriMatrix Divide(FloatComplex s, 
      FloatComplexUpperTriMatrix A)
    {
      return s/A;
    }

    //=========================================================================
    /// <summary>
    /// Converts an FloatUpperTriMatrix implicitly to an FloatComplexUpperTriMatrix, 
    /// </summary>
    //=========================================================================
    public static implicit operator FloatComplexUpperTriMatrix(FloatUpperTriMatrix A)
    {
      // Safe to pass DataVector as-is since we aren't creating an alias.
      return
        new FloatComplexUpperTriMatrix((FloatComplexVector)A.DataVector, A.Rows, false);
    }

    //=========================================================================
    /// <summary>
    /// Equality operators.
    /// </summary>
    //=========================================================================
    public static bool operator==(FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      // The casts to object avoid calling this operator again. Two nulls are equal, and null never
      // equals an instance.
      if ( (object) A == null )
        return ( (object) B == null );

      return A.Equals(B);
    }
    public static bool operator!=(FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      return !( A == B );
    }

    //=========================================================================
    /// <summary>
    /// Unary plus operator. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix operator+(FloatComplexUpperTriMatrix A)
    {
      // Returns the same instance, not a copy, so writes to the result change A.
      return A;
    }

    //=========================================================================
    /// <summary>
    /// Unary negation operator. Results in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix operator-(FloatComplexUpperTriMatrix A)
    {
      return new FloatComplexUpperTriMatrix(-A.dataVector_, A.order_, false);
    }

    //=========================================================================
    /// <summary>
    /// Matrix addition operators. Result in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix operator+(FloatComplexUpperTriMatrix A, 
      FloatComplexUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Adding upper triangular matrices",
          A.order_, B.order_);

      // Element-wise sum of the packed vectors. Both must have the same order, so the packed
      // lengths match.
      return new FloatComplexUpperTriMatrix(A.dataVector_ + B.dataVector_,
        A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator+(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      // The scalar is added only to stored entries. Lower-triangle elements stay zero, so the
      // result is not A plus s at every position.
      return new FloatComplexUpperTriMatrix(A.dataVector_ + s, A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator+(FloatComplex s,
      FloatComplexUpperTriMatrix A)
    {
      return A + s;
    }

    //=========================================================================
    /// <summary>
    /// Matrix subtraction operators. Result in an FloatComplexUpperTriMatrix.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix operator-(FloatComplexUpperTriMatrix A, 
      FloatComplexUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Subtracting upper triangular matrices",
          A.order_, B.order_);

      return new FloatComplexUpperTriMatrix(A.dataVector_ - B.dataVector_,
        A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator-(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      return new FloatComplexUpperTriMatrix(A.dataVector_ - s, A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator-(FloatComplex s, 
      FloatComplexUpperTriMatrix A)
    {
      // s minus each stored entry. The lower triangle still reads as zero, not s.
      return new FloatComplexUpperTriMatrix(s - A.dataVector_, A.order_, false);
    }

    //=========================================================================
    /// <summary>
    /// Matrix multiplication operators.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix operator*(FloatComplexUpperTriMatrix A, 
      FloatComplexUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Multiplying upper triangular matrices",
          A.order_, B.order_);

      // This is an element-wise product of the stored entries, not a matrix product. A 2x2 with
      // stored (1, 2, 3) times one with (4, 5, 6) gives (4, 10, 18).
      return new FloatComplexUpperTriMatrix(A.dataVector_ * B.dataVector_,
        A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator*(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      return new FloatComplexUpperTriMatrix(A.dataVector_ * s, A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator*(FloatComplex s,
      FloatComplexUpperTriMatrix A)
    {
      return A*s;
    }

    //=========================================================================
    /// <summary>
    /// Matrix division operators.
    /// </summary>
    //=========================================================================
    public static FloatComplexUpperTriMatrix operator/(FloatComplexUpperTriMatrix A,
      FloatComplexUpperTriMatrix B)
    {
      if (A.order_ != B.order_)
        throw new MismatchedSizeException("Dividing upper triangular matrices",
          A.order_, B.order_);

      // Element-wise quotient of the stored entries. The lower triangle is not stored, so it is
      // never divided.
      return new FloatComplexUpperTriMatrix(A.dataVector_/B.dataVector_,
        A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator/(FloatComplexUpperTriMatrix A, 
      FloatComplex s)
    {
      return new FloatComplexUpperTriMatrix(A.dataVector_/s, A.order_, false);
    }
    public static FloatComplexUpperTriMatrix operator/(FloatComplex s,
      FloatComplexUpperTriMatrix A)
    {
      // s is divided by each stored entry. The lower triangle keeps reading as zero.
      return new FloatComplexUpperTriMatrix(s/A.dataVector_, A.order_, false);
    }
    
    //=========================================================================
    /// <summary>
    /// License checker.
    /// </summary>
    //=========================================================================
    private static LicenseChecker license = new LicenseChecker( );

  }
  #endregion class FloatComplexUpperTriMatrix

}
