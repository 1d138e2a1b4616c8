using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{

/// <summary>
/// Represents a dense real square matrix that stores only its double precision
/// floating point lower triangular elements in row major order.
/// </summary>
/// <remarks>
/// $W768
/// <para>
/// The lower triangular elements are stored right justified in a <c>DoubleVector</c>.
/// </para>
/// <seealso cref="DoubleUpperTriMatrix"/>
/// </remarks>
[Serializable]
public class DoubleLowerTriMatrix : 
    System.ICloneable,
    System.Runtime.Serialization.ISerializable
{
    /// <summary>
    /// Creates an <c>order</c> X <c>order</c> lower triangular matrix.
    /// </summary>
    /// <param name="order">
    /// The number of rows and columns in the constructed matrix.
    /// </param>
    /// <seealso cref="T:CenterSpace.NMath.Matrix.DoubleUpperTriMatrix" />
    public DoubleLowerTriMatrix(int order) 
    {
		order_ = order;
		// Storage length is DataIndex(n-1,n-1)+1 = n(n+1)/2, the count of diagonal and strictly
		// lower elements; for order 4 that is 10.
		dataVector_ = new DoubleVector(DataIndex(order_-1, order_-1) + 1);
    }

     /// <summary>
     /// Creates a square lower triangular matrix out of a
     /// <c>DoubleVector</c>.
     /// </summary>
     /// <param name="data">A <c>DoubleVector</c> of length n(n + 1)/2.</param>
     /// <exception cref="MatrixNotSquareException">
     /// When the length of the lower triangular part of the matix (n(n - 1)/2)
     /// is not equal to the length of the given <c>DoubleVector</c>.
     /// </exception>
     public DoubleLowerTriMatrix(DoubleVector data)
     {
         // Find order of new matrix.
         order_ = CalculateSize(data.Length);
         // CalculateSize returns -1 when the length is not a triangular number, e.g. 7, since no
         // whole n gives n(n+1)/2 = 7.
         if (order_ == -1)  // Then data has inappropriate size.
         {
             // The order argument is passed but the format string uses only {0}, so it is never
             // printed.
             string msg =
                 String.Format(
                 "Vector of length {0} cannot be made into a square triangular " +
                 "matrix.",
                 data.Length,
                 order_);
         throw new MatrixNotSquareException(msg); 
         }

         // Assignment does not create a deep copy.
         dataVector_ = data;
     }

    /// <summary>
    /// Creates lower triangular matrix out of a <c>DoubleVector</c>.
    /// </summary>
    /// <param name="data">
    /// A <c>DoubleVector</c> containing the strict lower triangle part of the
    /// matrix in row major order.
    /// </param>
    /// <param name="order">The order of the matrix to be constructed.</param>
    /// <exception cref="MatrixNotSquareException">
    /// When the length of the given <c>DoubleVector</c> is smaller than the
    /// length of the lower triangular part of the matrix.
    /// </exception>
    public DoubleLowerTriMatrix(DoubleVector data, int order) 
    {
		order_ = order;
         // Assignment does not create a deep copy.
         dataVector_ = data;
         // Only a minimum length is required here; a longer vector is accepted and its trailing
         // elements are ignored by indexing.
         if (dataVector_.Length < DataIndex(order_ - 1, order_ - 1) + 1) 
         {
             string msg =
                 String.Format(
                 "Vector of length {0} cannot be made into a square {1}x{1} " +
                 "triangular matrix.",
                 dataVector_.Length,
                 order_);
             throw new MatrixNotSquareException(msg);
         }
    }

	// Construct from DoubleVector without size check for internal use.  
    // Does not create a deep copy.
	internal  DoubleLowerTriMatrix(DoubleVector data, int order, bool check)
	{
		// No length check is made, so callers must supply a vector of at least order(order+1)/2
		// elements.
		dataVector_ = data;
		order_ = order;
	}


    /// <summary>
    /// Creates a lower triangular matrix out of a
    /// <c>DoubleMatrix</c>.
    /// </summary>
    /// <param name="A">
    /// A square <c>DoubleMatrix</c> of real numbers.
    /// </param>
    /// <exception cref="MatrixNotSquareException">
    /// When the matrix is not square.
    /// </exception>
    public DoubleLowerTriMatrix(DoubleMatrix A)
    {
        // Assignment creates a deep copy.
        // Calculate various sizes.
        if (A.Rows != A.Cols)    // matrix is not square 
         {
             string msg = 
                 "Non-square matrix cannot be made into a square " +
                 "triangular matrix.";
             throw new MatrixNotSquareException(msg);
         }
         // With Rows equal to Cols this is n(n-1)/2 + n = n(n+1)/2, the packed triangle length.
         dataVector_ = new DoubleVector(A.Rows * (A.Rows - 1) / 2 + A.Cols);
         order_ = A.Rows;

         // Populate new matrix.
         int index = 0;
         // Row i contributes its first i+1 elements, which matches the row major packing DataIndex
         // expects.
         for (int i = 0; i < A.Rows; i++)
             for (int j = 0; j <= i; j++)
                 dataVector_[index++] = A[i,j];
    }

    /// <summary>
    /// Creates the <paramref name="order"/> X <paramref name="order"/> leading
    /// submatrix from a matrix.
    /// </summary>
    /// <param name="A">
    /// The <c>DoubleMatrix</c> from which the leading submatrix is to be
    /// created.
    /// </param>
    /// <param name="order">
    /// The order of the created matrix.
    /// </param>
     public DoubleLowerTriMatrix(DoubleMatrix A, int order)
     {
         // Assignment creates a deep copy.
         // Calculate various sizes.
         order_ = A.Rows < A.Cols ? A.Rows : A.Cols;
         // The order is capped by the smaller dimension of A so that the leading block is taken
         // from a region both dimensions cover.
         if (order > order_) 
         {
             string msg = 
                 String.Format(
                 "{0} x {0} leading submatrix is out of bounds.", order);
             throw new IndexOutOfRangeException(msg);
         }
         order_ = order;
         // For order 3 this allocates 3 + 3 = 6 slots, rows of length 1, 2 and 3.
         dataVector_ = new DoubleVector(order_ * (order_ - 1) / 2 + order_);

         // Populate new matrix.
         int index = 0;
         // Here j walks rows and i walks columns up to the diagonal, giving the same row major
         // packing as the square constructor.
         for (int j = 0; j < order_; j++)
             for (int i = 0; i <= j; i++)
                 dataVector_[index++] = A[j, i];
     }

    /// <summary>
    /// Creates a lower triangular matrix from a symmetric
    /// </summary>
    /// <param name="A">The symmetric matrix.</param>
    public DoubleLowerTriMatrix(DoubleSymmetricMatrix A)
        : this(A.DataVector, A.Order)
    {}

      /// <summary>
      /// Constructor used when deserializing the object.
      /// </summary>
      public DoubleLowerTriMatrix(
          SerializationInfo si, StreamingContext ctx)
      {
          order_ = (int)si.GetValue(OrderName, typeof(int));
          dataVector_ = new DoubleVector(si, ctx);
          // The stored length must be at least n(n+1)/2, as in the public vector constructor;
          // GetObjectData writes the whole vector, which may be longer.
          if (dataVector_.Length < DataIndex(order_ - 1, order_ - 1) + 1)
          {
              string msg =
                  String.Format(
                  "Vector of length {0} cannot be made into a square {1}x{1} " +
                  "triangular matrix.",
                  dataVector_.Length,
                  order_);
              throw new MatrixNotSquareException(msg);
          }
      }

    /// <summary>
    /// The number of rows in the matrix.
    /// </summary>
    /// <remarks>
    /// Since the matrix is square, this will equal the order.
    /// </remarks>
    /// <seealso cref = "Order"/>
    public int Rows
    {
        get { return order_; }
    }
    
    /// <summary>
    /// The number of colums in the matrix.
    /// </summary>
    /// <remarks>
    /// Since the matrix is square, this will equal the order.
    /// </remarks>
    /// <seealso cref = "Order"/>
    public int Cols
    {
        get { return order_; }
    }
    
    /// <summary>
    /// The order of the matrix.
    /// </summary>
    /// <remarks>
    /// Since the matrix is square, this will equal the number of rows and the
    /// number of columns.
    /// </remarks>
    /// <seealso cref = "Rows"/>
    /// <seealso cref = "Cols"/>
    public int Order
    {
        get { return order_; }
    }
    
    /// <summary>
    /// The <c>DoubleVector</c> containing the lower triangular elements in
    /// row major order.
    /// </summary>
    /// <value>
    /// A <c>DoubleVector</c> containing the diagonal and strict
    /// lower triangular elements in row major order.
    /// </value>
     public DoubleVector DataVector
     {
         get { return dataVector_; }
     }

    /// <summary>
    /// Gets or sets the specified element in the matrix.
    /// </summary>
    /// <exception cref="NonModifiableElementException">
    /// When attempting to a set a non-zero value in the upper triangular region.
    /// </exception>
    public double this[int row, int col] 
    {
        get 
        {
			// Only the upper bounds are checked; a negative row or column reaches the vector
			// indexer instead.
			if (row >= order_ || col >= order_)
			{
				string msg = String.Format("({0},{1}) is out of bounds.", row, col);
		        throw new IndexOutOfRangeException(msg);
			}
        
			// Accessing upper triangular region.
        	if (col > row) return 0.0;

            // Element (2,1) maps to 2*3/2 + 1 = 4, the fifth stored value.
            return dataVector_[DataIndex(row, col)];
        }
        set 
        {
           	if (row >= order_ || col >= order_)
            {
                string msg = String.Format("({0},{1}) is out of bounds.",
                    row, col);
                throw new IndexOutOfRangeException(msg);
            }

            // Accessing upper triangular region.
            if (col > row)
            {
                // Writing zero above the diagonal is accepted and ignored, since those positions
                // are implicitly zero and have no storage.
                if (value != 0.0)
                {
                    string msg = String.Format("({0},{1}) " + 
                        "is outside the lower triangular region of the matrix.",
                        row, col);
                    throw new NonModifiableElementException(msg);
                }
            }
            else
                dataVector_[DataIndex(row, col)] = value;
        }
    }       

    /// <summary>
    /// Returns a deep copy of this matrix.
    /// </summary>
    public object Clone()
    {
        // The storage is cloned first, so the copy shares no data with this matrix.
        return 
            new DoubleLowerTriMatrix(
            (DoubleVector)dataVector_.Clone(), order_, false);
    }

    /// <summary>
    /// Creates a deep copy of this matrix in place.
    /// </summary>
    /// <remarks>
    /// This method is for internal use.
    /// </remarks>
    public void DeepenThisCopy()
    {
        // After this call the matrix stops sharing its storage with any shallow copy or source
        // vector.
        dataVector_ = (DoubleVector)dataVector_.Clone();
    }


    /// <summary>
    /// Returns a light copy of this matrix.
    /// </summary>
    /// <remarks>
    /// This method is for internal use, for returning the matrix as the result
    /// of a function.
    /// </remarks>
    public DoubleLowerTriMatrix ShallowCopy()
    {
        // The returned matrix shares storage with this one, so writes through either are seen by
        // both.
        return new DoubleLowerTriMatrix(dataVector_, order_, false);
    }

    /// <summary>
    /// Creates a new matrix whose elements are the <paramref name="k"/>-th
    /// leading <paramref name="k"/> X <paramref name="k"/> submatrix
    /// </summary>
    /// <param name="k">The order of the leading submatrix.</param>
    /// <exception cref="IndexOutOfRangeException">
    /// When the requested k is greater than the order of the matrix.
    /// </exception>
    public DoubleLowerTriMatrix LeadingSubmatrix(int k)
    {
        if (k > order_)
        {
            string msg = String.Format(
                "Cannot make a {0}x{0} submatrix from a {1}x{1} matrix",
                k, order_);
            throw new IndexOutOfRangeException(msg);
        }
        
        // Copy values from leading submatrix into DoubleVector.
        DoubleVector values = dataVector_[new Range(0, DataIndex(k - 1, k - 1))];

        return new DoubleLowerTriMatrix(values, k, false);
    }

    /// <summary>
    /// Resizes the matrix.
    /// </summary>
    /// <remarks>
    /// The data elements are preserved if the matrix is enlarged.
    /// </remarks>
    /// <param name="order">
    /// The new order of the matrix.
    /// </param>
    public void Resize(int order)
    {
        order_ = order;
        // Row major packing means shrinking drops whole trailing rows and growing appends new rows
        // after the kept ones.
        dataVector_.Resize(DataIndex(order_ - 1, order_ - 1) + 1 );
    }

    /// <summary>
    /// Returns a string representation of the matrix.
    /// </summary>
    /// <returns>
    /// A string representation.
    /// </returns>
    /// <remarks>
    /// $W512
    /// </remarks>
    public override string ToString()
    {
        return FormatMatrix(false, null);
    }

    /// <summary>
    /// Returns a string representation according to the given
    /// format string.
    /// </summary>
    /// <returns>
    /// A string representation.
    /// $W512
    /// </returns>
    /// <param name="formatString">
    /// The format string.
    /// </param>
    public string ToString(string formatString)
    {
        return FormatMatrix(true, formatString);
    }

    /// <summary>
    /// Determines whether the specified <c>Object</c> is equal to the
    /// <c>DoubleLowerTriMatrix</c>.
    /// </summary>
    public override bool Equals(object o)
    {
		// if the object is not a DoubleLowerTriMatrix, it can't be equal
		if (o == null || o.GetType() != this.GetType() )
			return false;
		else
		{
			// Two matrices are equal only when both the order and every packed element match.
			DoubleLowerTriMatrix that = (DoubleLowerTriMatrix)o;
            // if they're different sizes, not equal
            if (that.order_ != order_)
                return false;
            else
                return dataVector_.Equals(that.DataVector);
		}
    }

    /// <summary>
    /// A hash function for <c>DoubleLowerTriMatrix</c>.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = dataVector_.GetHashCode();
        // The order is mixed in so that it takes part in the hash just as it takes part in Equals.
        hash = hash ^ order_;
        return hash;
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
        si.AddValue(OrderName, order_, order_.GetType());
        // The vector's data is written into the same SerializationInfo, which is why the
        // deserializing constructor rebuilds it from si directly.
        dataVector_.GetObjectData(si, ctx);
    }

    /// <summary>
    /// Gives the transpose of the lower triangular matrix.
    /// </summary>
    /// <returns>
    /// A <c>DoubleUpperTriMatrix</c> equal to
    /// the transpose of this <c>DoubleLowerTriangularMatrix</c>.
    /// </returns>
    public DoubleUpperTriMatrix Transpose()
    {
        // The row major lower packing is handed over unchanged to the upper triangular type, and
        // the storage is shared.
        return new DoubleUpperTriMatrix(dataVector_, order_, false);
    }

    // internal method
    private string FormatMatrix(bool useFormatString, string formatString)
    {
        double zero = 0.0;
        StringBuilder sb = new StringBuilder();
        string header = String.Format("{0}x{1} [ ", order_, order_);
        sb.Append(header);

        for (int i = 0; i < order_; i++)
        {
            // insert values 
            for (int j = 0; j < order_; j++)
            {
                // Accessing upper triangular region
                if (j > i)
                {
                    // Positions above the diagonal have no storage and are printed as formatted
                    // zeros.
                    if (useFormatString) sb.Append(zero.ToString(formatString));
                    else sb.Append(zero);
                }
                else 
                {
                    if (useFormatString) sb.Append(dataVector_[DataIndex(i, j)].ToString(formatString));
                    else sb.Append(dataVector_[DataIndex(i, j)]);
                }

                sb.Append(' ');

                // row stop
                if (j == order_ - 1 && i < order_-1)
                    sb.Append(' ');
            }
        }
        sb.Append(']');
        return sb.ToString();
    }
    
    // internal method
    private int DataIndex(int r, int c)
    {
        // triangular address + c
        return r*(r+1)/2 + c;
    }

    // internal method
    private int CalculateSize(int l)
    {
        // Solves n(n+1) = 2l; for l = 10, 2l = 20, floor(sqrt 20) = 4 and 4*5 = 20, so the order
        // is 4.
        int dubSize = 2*l;
        int firstEst = (int)Math.Floor(Math.Sqrt(dubSize));
        if (firstEst*(firstEst + 1) == dubSize)
            return firstEst;
        else
            return -1;
    }

    /// <summary>
    /// Returns the negative of a lower triangular matrix.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to the negative of 
    /// <paramref name="A"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Negate(DoubleLowerTriMatrix A)
    {
        return -A;
    }

    /// <summary>
    /// Adds two lower triangular matrices.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to the sum of 
    /// <paramref name="A"/> and <paramref name="B"/>.
    /// </returns>
    /// <exception cref="MismatchedMatrixSizeException">
    /// When the matrices do not have the same dimensions.
    /// </exception>
    public static DoubleLowerTriMatrix Add(
        DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
    {
        return A + B;
    }

    /// <summary>
    /// Adds a scalar to the diagonal and lower triangular elements of a 
    /// lower triangular matrix.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to lower triangle of 
    /// <paramref name="A"/> and the diagonal of <paramref name="A"/>
    /// plus <paramref name="s"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Add(
        DoubleLowerTriMatrix A, double s)
    {
        return A + s;
    }

    /// <summary>
    /// Adds a scalar to the diagonal and lower triangular elements of a 
    /// lower triangular matrix.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to <paramref name="s"/> plus the lower triangle 
    /// of <paramref name="A"/> and the diagonal of <paramref name="A"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Add(
        double s, DoubleLowerTriMatrix A)
    {
        return A + s;
    }

    /// <summary>
    /// Subtracts two lower triangular matrices.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to <paramref name="A"/> minus 
    /// <paramref name="B"/>.
    /// </returns>
    /// <exception cref="MismatchedMatrixSizeException">
    /// When the matrices do not have the same dimensions.
    /// </exception>
    public static DoubleLowerTriMatrix Subtract(
        DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
    {
        return A - B;
    }

    /// <summary>
    /// Subtracts a scalar from the diagonal and lower triangular elements of a 
    /// lower triangular matrix.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to lower triangle of 
    /// <paramref name="A"/> and the diagonal of <paramref name="A"/>
    /// minus <paramref name="s"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Subtract(
        DoubleLowerTriMatrix A, double s)
    {
        return A - s;
    }

    /// <summary>
    /// Subtracts a lower triangular matrix from a scalar.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to <paramref name="s"/> minus the lower triangle
    /// of <paramref name="A"/> minus the diagonal of <paramref name="A"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Subtract(
        double s, DoubleLowerTriMatrix A)
    {
        return s - A;
    }
    /// <summary>
    /// Multiply two lower triangular matrices.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to the product 
    /// <paramref name="A"/> and <paramref name="B"/>.
    /// </returns>
    /// <exception cref="MismatchedMatrixSizeException">
    /// When trhe matrices do not have the same dimensions.
    /// </exception>
    public static DoubleLowerTriMatrix Multiply(
        DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
    {
        return A*B;
    }

    /// <summary>
    /// Multiplies the diagonal and lower triangular elements of 
    /// a lower triangular matrix by a scalar.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to product of 
    /// <paramref name="s"/> and the 
    /// the diagonal and lower triangular elements of <paramref name="A"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Multiply(
        DoubleLowerTriMatrix A, double s)
    {
        return s*A;
    }

    /// <summary>
    /// Multiplies the diagonal and lower triangular elements of 
    /// a lower triangular matrix by a scalar.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to product of <paramref name="s"/> and the 
    /// the diagonal and lower triangular elements of <paramref name="A"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Multiply(
        double s, DoubleLowerTriMatrix A)
    {
        return s*A;
    }

    /// <summary>
    /// Divides two lower triangular matrices.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to 
    /// <paramref name="A"/> divided by <paramref name="B"/>.
    /// </returns>
    /// <exception cref="MismatchedMatrixSizeException">
    /// When trhe matrices do not have the same dimensions.
    /// </exception>
    public static DoubleLowerTriMatrix Divide(
        DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
    {
        return A/B;
    }

    /// <summary>
    /// Divides the diagonal and lower triangular elements of a lower triangular 
    /// matrix by a scalar.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to the diagonal and lower triangular elements 
    /// of <paramref name="A"/> divided by <paramref name="s"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Divide(
        DoubleLowerTriMatrix A, double s)
    {
        return A/s;
    }

    /// <summary>
    /// Divides a scalar by a lower triangular matrix.
    /// </summary>
    /// <returns>
    /// A <c>DoubleLowerTriMatrix</c> equal to <paramref name="s"/> divided by 
    /// the diagonal and lower triangular elements of <paramref name="A"/>.
    /// </returns>
    public static DoubleLowerTriMatrix Divide(
        double s, DoubleLowerTriMatrix A)
    {
        return s/A;
    }
	
	public static implicit operator DoubleLowerTriMatrix( FloatLowerTriMatrix A )
	{
		// The converted storage is used without a size check, and the order comes from the
		// source's row count.
		return new DoubleLowerTriMatrix ((DoubleVector)A.DataVector, A.Rows, false);
	}
	

    /// <summary>
    /// The equality operator.
    /// </summary>
     public static bool operator==(DoubleLowerTriMatrix A, 
         DoubleLowerTriMatrix B)
     {
         // The cast to object avoids recursing into this operator when testing for null.
         if ((object)A == null)
         {
             return (object)B == null;
         }

         return A.Equals(B);
     }

     /// <summary>
     /// The inequality operator.
     /// </summary>
     public static bool operator!=(DoubleLowerTriMatrix A, 
         DoubleLowerTriMatrix B)
     {
         return !(A == B);
     }

     /// <summary>
     /// Overloaded unary plus operator. Returns its operand.
     /// </summary>
     public static DoubleLowerTriMatrix operator+(
         DoubleLowerTriMatrix A)
     {
         // Unary plus returns the same instance, not a copy.
         return A;
     }

     /// <summary>
     /// Overloaded unary minus operator. Returns the additive inverse of its
     /// operand.
     /// </summary>
     public static DoubleLowerTriMatrix operator-(
         DoubleLowerTriMatrix A)
     {
         return 
             new DoubleLowerTriMatrix(-A.dataVector_, A.order_, false);
     }

     /// <summary>
     /// Addition operator.
     /// </summary>
     public static DoubleLowerTriMatrix operator+(
         DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
     {
        if (A.order_ != B.order_)
            throw new MismatchedSizeException(
                "Adding lower triangular matrices", A.order_, B.order_);

        return 
            new DoubleLowerTriMatrix((A.dataVector_ + B.dataVector_),
            A.order_, false);
     }

     /// <summary>
     /// Adds a scalar to the diagonal and lower triangular part of the matrix.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator+(
         DoubleLowerTriMatrix A, double s)
     {
         // The scalar is added to every stored element only; positions above the diagonal stay
         // zero.
         return new DoubleLowerTriMatrix(A.dataVector_ + s, A.order_, false);
     }

     /// <summary>
     /// Adds a scalar to the diagonal and lower triangular part of the matrix.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator+(
         double s, DoubleLowerTriMatrix A)
     {
         return A + s;
     }

     /// <summary>
     /// Subtraction operator.
     /// </summary>
     public static DoubleLowerTriMatrix operator-(
         DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
     {
        if (A.order_ != B.order_)
            throw new MismatchedSizeException(
                "Subtracting lower triangular matrices", A.order_, B.order_);

        return 
            new DoubleLowerTriMatrix((A.dataVector_ - B.dataVector_),
            A.order_, false);
     }

     /// <summary>
     /// Subtracts a scalar from the diagonal and lower triangular part of the
     /// matrix.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator-(
         DoubleLowerTriMatrix A, double s)
     {
         return new DoubleLowerTriMatrix(A.dataVector_ - s, A.order_, false);
     }

     /// <summary>
     /// Subtracts a scalar from the diagonal and lower triangular part of the
     /// matrix.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator-(
         double s, DoubleLowerTriMatrix A)
     {
         return new DoubleLowerTriMatrix(s - A.dataVector_, A.order_, false);
     }
     /// <summary>
     /// Multiplication operator.
     /// </summary>
     public static DoubleLowerTriMatrix operator*(
         DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
     {
        if (A.order_ != B.order_)
            throw new MismatchedSizeException(
                "Multiplying lower triangular matrices", A.order_, B.order_);

        // The packed vectors are multiplied element by element, so this is an elementwise product
        // on the lower triangle, not a matrix product.
        return 
             new DoubleLowerTriMatrix((A.dataVector_ * B.dataVector_),
             A.order_, false);
     }

     /// <summary>
     /// Multiplies the diagonal and lower triangular part of the
     /// matrix by a scalar.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator*(
         DoubleLowerTriMatrix A, double s)
     {
         // This overload goes through the length-checked public constructor, unlike the other
         // operators.
         return new DoubleLowerTriMatrix(A.dataVector_*s, A.order_);
     }

     /// <summary>
     /// Multiplies the diagonal and lower triangular part of the
     /// matrix by a scalar.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator*(
         double s, DoubleLowerTriMatrix A)
     {
         return A*s;
     }
     /// <summary>
     /// Division operator.
     /// </summary>
     public static DoubleLowerTriMatrix operator/(
         DoubleLowerTriMatrix A, DoubleLowerTriMatrix B)
     {
        if (A.order_ != B.order_)
            throw new MismatchedSizeException(
                "Dividing lower triangular matrices", A.order_, B.order_);

        // The packed vectors are divided element by element, so a zero in B's lower triangle gives
        // an infinite or NaN entry.
        return 
             new DoubleLowerTriMatrix((A.dataVector_ / B.dataVector_),
             A.order_, false);
     }

     /// <summary>
     /// Divides the diagonal and lower triangular part of the
     /// matrix by a scalar.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator/(
         DoubleLowerTriMatrix A, double s)
     {
         return new DoubleLowerTriMatrix(A.dataVector_ / s, A.order_, false);
     }

     /// <summary>
     /// Divides a scalar by the diagonal and lower triangular part of the
     /// matrix.
     /// </summary>
     /// <remarks>
     /// Does not change the values of strictly upper triangular part of the
     /// matrix.
     /// </remarks>
     public static DoubleLowerTriMatrix operator/(
         double s, DoubleLowerTriMatrix A)
     {
         // Each stored element becomes s divided by that element; positions above the diagonal
         // stay zero.
         return new DoubleLowerTriMatrix(s/A.dataVector_, A.order_, false);
     }

    private static LicenseChecker license = new LicenseChecker();

    // Data members.
    private int order_; 
    private DoubleVector dataVector_;  // data store

    // Names used during (de)serialization.
    private const string DataName = "Data";
    private const string OrderName = "Order";
}
}
