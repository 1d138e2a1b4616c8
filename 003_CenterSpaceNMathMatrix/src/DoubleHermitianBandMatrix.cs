using System;
using System.Text;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
    /// <summary>
    /// Double precision Hermitian banded matrix class.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>The class <c>DoubleHermitianBandMatrix</c> represents
    /// Hermitian banded matrices in double precision. 
    /// </para>
    /// 
    /// <para>Only the main diagonal and the superdiagonals within the
    /// half bandwidth are stored; elements below the main diagonal are
    /// obtained as complex conjugates of the stored elements.
    ///</para> 
    ///
    /// <para><c>DoubleHermitianBandMatrix</c> provides indexers
    /// to access and set individual elements of banded matrices.</para>
    /// 
    /// <para><c>DoubleHermitianBandMatrix</c> support matrix addition,
    /// subtraction, multiplication and division with overloaded operators. 
    /// </para> 
    /// </remarks>
    /// 
    /// <example>
    /// <para>The following example illustrates the creation and element
    /// access of a Hermitian banded matrix.
    /// </para>
    /// <code>
    /// using System;
    /// using System.IO;
    /// using CenterSpace.NMath.Core;
    /// using CenterSpace.NMath.Matrix;
    ///
    /// namespace CenterSpace.NMath.Matrix.Examples.CSharp
    /// {
    /// 	///
    /// 	/// <summary>
    /// 	/// Example DoubleHermitianBandMatrix Class
    /// 	/// </summary>
    /// 	///
    /// 	class DoubleHermitianBandMatrixExample
    /// 	{
    /// 		///
    /// 		/// <summary>
    /// 		/// Example method for DoubleHermitianBandMatrix.
    /// 		/// </summary>
    /// 		///
    /// 		public void DoubleHermitianBandMatrixExampleMethod()
    /// 		{
    /// 			// First create the matrix ...
    /// 			DoubleHermitianBandMatrix A = new DoubleHermitianBandMatrix( 5, // order 5
    /// 			// with w 2 super diagonals 
    /// 			                                                            2 ); 
    ///              
    /// 			// Now lets set some values using subscripting.  The values we set
    /// 			// into the array will be diagonalwise groups of 1, 2, 3, 4, 5
    /// 			int n = A.Rows;   // number of rows in matrix
    /// 			for (int i = 0; i &lt; n; i++)
    /// 			{
    /// 				A[i,i] =  i;
    /// 				if (i &gt; 0)
    /// 				{
    /// 					A[i-1, i] = A[i, i-1] = i;
    /// 				}
    /// 				if (i &gt; 1)
    /// 				{
    /// 					A[i-2, i] = A[i, i-2] = i;
    /// 				}
    /// 			}
    /// 
    /// 			// To print the matrix do:
    /// 			Console.WriteLine("A = \n" + A);
    /// 		}
    /// 	}
    /// }
    /// </code>
    /// </example>
    ///
    /// <remarks>
    /// <para>
    /// To change the order of a matrix use
    /// the <c>Resize()</c> method.
    /// </para>
    /// </remarks>
    /// 
    /// <see cref="DoubleSymBandMatrix"/>
    /// <see cref="DoubleComplexBandMatrix"/>
    /// <see cref="DoubleHermitianMatrix"/>
    
    [Serializable()]
    public class DoubleHermitianBandMatrix : ICloneable, ISerializable
    {    
        /// <summary>
        /// Keys written by GetObjectData and read by the deserializing constructor; renaming one
        /// stops previously serialized matrices from loading.
        /// </summary>
        private const string HalfBandwidthName = "HalfBandwidth";
        private const string OrderName = "Order";
        private const string DataVectorName = "DataVector";
        
        private int halfBandwidth_;
        private int order_;
        /// <summary>
        /// Band storage, column by column, with halfBandwidth+1 slots per column: column c holds
        /// rows c-halfBandwidth through c, and the diagonal entry is in the last slot. Only the
        /// upper triangle is kept, so the length is order*(halfBandwidth+1). For order 5 and
        /// halfBandwidth 2 that is 15 entries, and slots 0, 1 and 3 are padding above the matrix.
        /// </summary>
        private DoubleComplexVector dataVector_;
        
        #region Constructors
        
        /// <summary> Create a DoubleHermitianBandMatrix of the specified order and
        /// half bandwidth.
        /// </summary>
        /// <param name= "order">Matrix order.</param> 
        /// <param name= "halfBandwidth">Half bandwidth or number of subdiagonals in matrix.
        /// </param>
        public DoubleHermitianBandMatrix (int order, int halfBandwidth) 	
        {
            // Order must be at least 2*halfBandwidth+1, so order 5 allows a half bandwidth of at
            // most 2.
            if (order < 2*halfBandwidth+1)
            {
                string msg = String.Format("DoubleHermitianBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.",
                    order, 2*halfBandwidth+1);
                throw new InvalidArgumentException(msg);
            }
            halfBandwidth_ = halfBandwidth; 
            order_ = order;
            // New storage starts at zero, so every in-band element begins as 0.
            dataVector_ = new DoubleComplexVector((order_*(halfBandwidth_+1)));
        }
        
        /// <summary> Creates a DoubleHermitianBandMatrix with the provided DoubleComplexVector data.</summary>
        /// <param name= "data">The DoubleComplexVector of data.</param>
        /// <param name= "order">Matrix order.</param> 
        /// <param name= "halfBandwidth">Half bandwidth or number of subdiagonals in matrix</param>
        public DoubleHermitianBandMatrix (DoubleComplexVector data, int order, int halfBandwidth) 	
        {
            if (order < 2*halfBandwidth+1)
            {
                string msg = String.Format("DoubleHermitianBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.",
                    order, 2*halfBandwidth+1);
                throw new InvalidArgumentException(msg);
            }
            // The vector is kept by reference, not copied, so writes through the matrix or through
            // data are seen by both. Entries past order*(halfBandwidth+1) are never indexed.
            if (data.Length < order*(halfBandwidth+1)) throw new InvalidArgumentException("DoubleHermitianBandMatrix constructor: data vector has too few elements.");
            halfBandwidth_ = halfBandwidth; 
            order_ = order;
            dataVector_ = data;			     
        }
        
        /// <summary>
        /// Construct a DoubleHermitianBandMatrix from a DoubleComplexMatrix.
        /// </summary> 
        /// <param name= "A">The DoubleComplexMatrix to use for construction.</param>
        /// <param name= "halfBandwidth">Half bandwidth or number of subdiagonals in matrix.</param>
        public DoubleHermitianBandMatrix (DoubleComplexMatrix A, int halfBandwidth) 
        {
            if (A.Rows != A.Cols) 
                throw new MatrixNotSquareException("DoubleHermitianBandMatrix constructor: input matrix is not square.",
                    A.Rows, A.Cols);
            if (A.Rows < 2*halfBandwidth+1)
            {
                string msg = String.Format("DoubleHermitianBandMatrix constructor: number of rows, {0}, is less than the bandwidth, {1}.",
                    A.Rows, 2*halfBandwidth+1);
                throw new InvalidArgumentException(msg);
            }
            
            order_ = A.Rows;
            halfBandwidth_ = halfBandwidth;
            dataVector_ = new DoubleComplexVector((halfBandwidth_+1)*order_); 
            
            // Only diagonals 0 through halfBandwidth of A are read and nothing else in A is
            // consulted, so A is taken to be Hermitian within the band.
            for (int i = 0; i <= halfBandwidth_; i++) 
            {
                Slice s = DiagonalSlice(i);
                dataVector_[s] = A.Diagonal(i);
            }	
        }
        
        /// <summary>
        /// Construct a DoubleHermitianBandMatrix from a DoubleComplexTriDiagMatrix.
        /// </summary>
        /// <param name= "A">The DoubleComplexTriDiagMatrix to use for construction.</param>
        public DoubleHermitianBandMatrix (DoubleComplexTriDiagMatrix A) 
        {
            if (A.Rows != A.Cols) 
                throw new MatrixNotSquareException("DoubleHermitianBandMatrix constructor: input matrix is not square.",
                    A.Rows, A.Cols);
            
            order_ = A.Rows;
            // A tridiagonal matrix has one diagonal on each side, so the half bandwidth is fixed
            // at 1 and only diagonals 0 and 1 are copied.
            halfBandwidth_ = 1;
            dataVector_ = new DoubleComplexVector((halfBandwidth_+1)*order_);
            dataVector_[DiagonalSlice(0)] = A.Diagonal(0);
            dataVector_[DiagonalSlice(1)] = A.Diagonal(1);
        }
        
        /// <summary> Construct a DoubleHermitianBandMatrix from a DoubleComplexBandMatrix.  
        /// </summary>
        /// <param name= "A">The DoubleComplexBandMatrix to use for construction.</param>
        /// 
        /// <remarks>
        /// This constructor is only valid for a square Hermitian DoubleComplexBandMatrix. The
        /// new matrix copies the upper bandwidth diagonals from the input matrix.
        /// </remarks>
        public DoubleHermitianBandMatrix (DoubleComplexBandMatrix A) 
        {
            if (A.Rows != A.Cols) 
                throw new MatrixNotSquareException("DoubleHermitianBandMatrix constructor: input matrix is not square.",
                    A.Rows, A.Cols);
            
            order_ = A.Rows;
            // The upper bandwidth sets the half bandwidth. Only diagonals 0 through UpperBandwidth
            // are copied, and the lower band of A is not read.
            halfBandwidth_ = A.UpperBandwidth;
            dataVector_ = new DoubleComplexVector((halfBandwidth_+1)*order_);
            
            for (int i = 0; i <= halfBandwidth_; i++) 
            {
                Slice s = DiagonalSlice(i);
                dataVector_[s] = A.Diagonal(i);
            }	
        }
        
        /// <summary>
        /// Construct a DoubleHermitianBandMatrix from SerializationInfo
        /// and StreamContext. This constructor supports the .Net Serialization
        /// interface, ISerializable.
        /// </summary>
        /// <param name="si"> The SerializationInfo from which to create
        /// the new instance.</param>
        /// <param name="ctx"> The StreamingContext from which to create
        /// the new instance.</param>
        public DoubleHermitianBandMatrix(SerializationInfo si, 
            StreamingContext ctx) 
        {
            halfBandwidth_ = (int) si.GetValue( HalfBandwidthName,
                typeof(int) );
            order_ = (int) si.GetValue( OrderName, 
                typeof(int) );
            // The vector reads its entries from the same SerializationInfo that holds
            // HalfBandwidth and Order, so those key names must not clash with the keys the vector
            // writes.
            dataVector_ = new DoubleComplexVector(si, ctx);
        }
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Gets the number of rows in this Matrix.
        /// </summary>
        /// <value>
        /// The number of rows in the matrix.
        /// This dimension can be changed using the Resize() method.
        /// </value>
        /// 
        /// <seealso cref="Cols"/>
        public int Rows 
        { 
            get 
            {  
                return order_;
            }
        }
        /// <summary>
        /// Gets the number of columns in this Matrix.
        /// </summary>
        /// <value>
        /// The number of columns in the matrix.
        /// This dimension can be changed using the Resize() method.
        /// </value>
        /// 
        /// <seealso cref="Rows"/>
        public int Cols 
        { 
            get 
            {  
                return order_;
            }
        }
        /// <summary>
        /// Gets the matrix order.
        /// </summary>
        public int Order 
        {
            get 
            {
                return order_;
            }
        }
        /// <summary>
        /// Gets the half bandwidth of the banded matrix.
        /// </summary>
        ///  <value>
        /// The number of subdiagonals (or superdiagonals) of the matrix.
        /// </value>
        /// 
        /// <seealso cref="Bandwidth"/>
        public int HalfBandwidth 
        {
            get
            {
                return halfBandwidth_;
            }
        }
        /// <summary>
        /// Gets the bandwidth of the banded matrix.
        /// </summary>
        /// 
        /// <value>
        /// The number of subdiagonals and superdiagonals of the matrix plus one.
        /// </value>
        /// 
        /// <seealso cref="HalfBandwidth"/>
        public int Bandwidth 
        {
            get
            {
                return 2*halfBandwidth_+1;
            }
        }
        /// <summary>
        /// Gets the data vector for this instance.
        /// </summary>
        public DoubleComplexVector DataVector 
        {
            get 
            { 
                return dataVector_; 
            }
        } 
        
        #endregion
        
        #region Indexers
        /// <summary>
        /// The indexer for the class.
        /// </summary>
        public DoubleComplex this[int row, int col]
        {
            get 
            {
                if (row >= order_ || col >= order_)
                {
                    string msg = String.Format("({0},{1}) is out of bounds.", row, col);
                    throw new IndexOutOfRangeException(msg);
                }
                else if (col - row > halfBandwidth_ || row - col > halfBandwidth_) return new DoubleComplex(0,0);
                else 
                {	 
                    // A below-diagonal element shares the slot of its mirror (col,row) and is
                    // returned conjugated. For example, a stored (0,1) of 2+3i reads at (1,0) as
                    // 2-3i. Positions outside the band read as zero.
                    DoubleComplex v = dataVector_[DataIndex(row,col)];
                    if (row <= col) return v;
                    else return NMathFunctions.Conj(v);
                }
            }
            set
            {
                // A write below the diagonal stores the conjugate, so (row,col) reads back as
                // value and (col,row) as its conjugate. Diagonal imaginary parts are stored as
                // given; MakeDiagonalReal clears them.
                if (row >= order_ || col >= order_)
                {
                    string msg = String.Format("({0},{1}) is out of bounds.", row, col);
                    throw new IndexOutOfRangeException(msg);
                }
                else if (col - row > halfBandwidth_ || row - col > halfBandwidth_) 
                {
                    // Writing zero outside the band is accepted and does nothing, so loops over
                    // the full matrix can assign zeros there. Any other value throws.
                    if (value != new DoubleComplex(0,0))
                    {
                        string msg = String.Format("({0},{1}) is outside the bandwidth of the matrix.", row, col);
                        throw new NonModifiableElementException(msg);
                    }
                }
                else if (row <= col) dataVector_[DataIndex(row,col)] = value;
                else dataVector_[DataIndex(row,col)] = NMathFunctions.Conj(value);
            }
        }
        
        #endregion
               
        /// <summary>
        /// Creates an exact copy of this DoubleHermitianBandMatrix object.
        /// </summary>
        /// <returns>The DoubleHermitianBandMatrix copy.</returns>
        public Object Clone()
        {
            // Deep copy: the data vector is cloned, so the copy shares no storage with this
            // matrix.
            return new DoubleHermitianBandMatrix(
                (DoubleComplexVector) dataVector_.Clone(), order_, 
                halfBandwidth_);
        }
        
        /// <summary>
        /// Constructs a new DoubleHermitianBandMatrix object that is a copy of the 
        /// invoking object. But rather than copy the matrix data, the 
        /// new matrix shares its data with this matrix instance.
        /// </summary>
        /// <returns >The new shallow copy of the matrix.</returns>
        public DoubleHermitianBandMatrix ShallowCopy()
        {
            // Shares dataVector_, so element writes on either matrix show in both until
            // DeepenThisCopy or Resize replaces the vector.
            return new DoubleHermitianBandMatrix(dataVector_, order_, halfBandwidth_);
        }
        
        /// <summary>
        /// If this matrix was created via ShallowCopy(), DeepenThisCopy()
        /// disassociates its data from the origial matrix data.
        /// </summary>
        public void DeepenThisCopy()
        {
            // Replacing the reference detaches only this instance; the other matrix keeps the old
            // vector.
            dataVector_ = (DoubleComplexVector) dataVector_.Clone();
        }
        
        /// <summary>
        /// Constructs a new DoubleHermitianBandMatrix object from a subset of the
        /// elments of this invoking object. 
        /// </summary>
        /// <returns>The new DoubleHermitianBandMatrix</returns>
        public DoubleHermitianBandMatrix LeadingSubmatrix(int k) 
        {
            // In column-major band storage, the first k columns are the first k*(halfBandwidth+1)
            // entries, and they describe exactly the leading k-by-k block. For halfBandwidth 2 and
            // k 5, the slice covers entries 0 through 14. k must be at least 2*halfBandwidth+1, or
            // the constructor throws.
            DoubleComplexVector v = 
                dataVector_[new Slice(0, k*(halfBandwidth_+1))];
            return new DoubleHermitianBandMatrix(v, k, halfBandwidth_); 
        }
        
        /// <summary>
        /// Returns a 
        /// String
        ///  representation of this object.
        /// </summary>
        /// <returns>The
        ///  String
        ///  representation.</returns>
        public override string ToString ()
        {
            return FormatMatrix(false, null);
        }
        
        /// <summary>
        /// Returns a 
        /// String
        /// representation of this object formatted using the 
        /// format string.
        /// </summary>
        /// <param name="formatString">The format string to use.</param>
        /// <returns>The <c>String</c> representation.</returns>
        public string ToString (string formatString)
        {
            return FormatMatrix(true, formatString);
        }
        
        /// <summary>
        /// Determines whether this instance and another specified DoubleHermitianBandMatrix
        /// object have the same value.
        /// </summary>
        /// <param name="o">The object to test.</param>
        /// <returns>true if the objects' values are equal; 
        /// otherwise, false.
        /// </returns>
        public override bool Equals(Object o)
        {
            if (o == null || o.GetType() != this.GetType()) return false;
            
            DoubleHermitianBandMatrix matrix = (DoubleHermitianBandMatrix)o;
            // Only order, half bandwidth and diagonals 0 through halfBandwidth are compared, so
            // padding slots never affect equality.
            if (matrix.order_ != order_ ||
                matrix.halfBandwidth_ != halfBandwidth_) return false;
            for (int i = 0; i <= halfBandwidth_; i++) 
                if (Diagonal(i) != matrix.Diagonal(i)) return false;
            return true;
        }
        
        /// <summary>
        /// This instance's hash code. 
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            int hash = 0;
            // Hashes the same diagonals Equals compares, so equal matrices get equal hashes.
            for (int i = 0; i <= halfBandwidth_; i++) 
                hash ^= Diagonal(i).GetHashCode();
            hash ^= order_;
            hash ^= halfBandwidth_;
            return hash;
        }
        
        /// <summary> Extracts the kth superdiagonal from the matrix; negative values of k
        ///  are not allowed. </summary>
        /// <param name= "k">The diagonal number to extract; "0" indicates the main diagonal.</param>
        internal DoubleComplexVector Diagonal(int k)
        {
            if (k < 0)
            {
                string msg = String.Format("Diagonal {0} is invalid. Must be positive for a super diagonal", k);
                throw new IndexOutOfRangeException(msg);
            }
            if (k > order_ - 1) 
            {
                string msg = String.Format("Diagonal {0} exceeds the number of columns {1}", k, order_);
                throw new IndexOutOfRangeException(msg);
            }
            
            // A diagonal past the band but inside the matrix is all zero, so a new zero vector of
            // length order-k is returned and writes to it are lost. Within the band, the result is
            // a slice of dataVector_, and the operators below fill their results by writing
            // through it.
            if (k > halfBandwidth_) return new DoubleComplexVector(order_-k);
            else return dataVector_[DiagonalSlice(k)];
        }
        
        /// <summary>
        /// Extracts the diagonal elements of the matrix.
        /// </summary>
        /// <returns> The vector of diagonal elements.</returns>
        internal DoubleComplexVector Diagonal()
        {
            return Diagonal(0);
        }
        
        /// <summary>
        /// Method to support .Net serialization interface, ISerializable.
        /// </summary>
        public void GetObjectData (
            SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue ( HalfBandwidthName, halfBandwidth_, 
                halfBandwidth_.GetType() );
            si.AddValue ( OrderName, order_, 
                order_.GetType() );
            // The vector writes its entries into the same SerializationInfo, and the deserializing
            // constructor reads them back from there.
            dataVector_.GetObjectData(si, ctx);
        }
        
        /// <summary>
        /// Resizes a DoubleHermitianBandMatrix.
        /// </summary>
        /// <param name="order">New number of rows and columns.</param> 
        /// 
        /// <para>
        /// If the new size is less than the old size the matrix is simply
        /// truncated. If the new size is larger, the new elements are
        /// set to zero.
        /// </para>
        public void Resize(int order)
        {
            // The new order must still be at least 2*halfBandwidth+1; otherwise this constructor
            // throws before the instance changes.
            DoubleHermitianBandMatrix B = new DoubleHermitianBandMatrix(order, halfBandwidth_);
            for (int i = 0; i <= halfBandwidth_; i ++)
            {
                DoubleComplexVector diagB = B.Diagonal(i); 
                DoubleComplexVector diagA = this.Diagonal(i);
                Slice s1 = new Slice(0,1), s2 = Slice.All;
                // Each diagonal is copied from its start. Shrinking drops the tail, and growing
                // leaves the extra entries zero. Going from order 5 to 7 with halfBandwidth 2
                // turns the 4-entry first superdiagonal into 6 entries, the last two zero.
                if (diagB.Length <= diagA.Length)
                {
                    s1.Set(0,diagB.Length,1);
                    diagB[s2] = diagA[s1];
                }
                else
                {
                    s1.Set(0,diagA.Length,1);
                    diagB[s1] = diagA[s2];
                }
            }
            // The old vector is replaced, not overwritten, so a ShallowCopy that shared it keeps
            // the old values.
            dataVector_ = B.dataVector_;
            order_ = order;
        }
        
        /// <summary>
        /// Resize a DoubleHermitianBandMatrix.
        /// </summary>
        /// <param name="order">New number of rows and columns.</param>
        /// <param name="halfBandwidth">New half bandwidth.</param>
        /// 
        /// <para>
        /// If the new size is less than the old size the matrix is simply
        /// truncated. If the new size is larger, the new elements are
        /// set to zero.
        /// </para>
        public void Resize(int order, int halfBandwidth)
        {
            // The constructor enforces order >= 2*halfBandwidth+1 for the new pair before anything
            // in this instance changes.
            DoubleHermitianBandMatrix B = new DoubleHermitianBandMatrix(order, halfBandwidth);
            // Only diagonals present in both bands are copied. A wider band starts its new outer
            // diagonals at zero, and a narrower band drops the outer ones.
            int n = halfBandwidth < halfBandwidth_ ? halfBandwidth : halfBandwidth_;
            for (int i = 0; i <= n; i ++)
            {
                DoubleComplexVector diagB = B.Diagonal(i); 
                DoubleComplexVector diagA = this.Diagonal(i);
                Slice s1 = new Slice(0,1), s2 = Slice.All;
                if (diagB.Length <= diagA.Length)
                {
                    s1.Set(0,diagB.Length,1);
                    diagB[s2] = diagA[s1];
                }
                else
                {
                    s1.Set(0,diagA.Length,1);
                    diagB[s1] = diagA[s2];
                }
            }
            dataVector_ = B.dataVector_;
            order_ = order;
            halfBandwidth_ = halfBandwidth;
        }
        
        private string FormatMatrix(bool useFormatString, string formatString)
        {
            DoubleComplex nullDoubleComplex = new DoubleComplex(0,0);
            StringBuilder sb = new StringBuilder();
            string output;
            // The header is the half bandwidth, then order x order, e.g. "2 5x5 [ ". The third
            // argument is not referenced by the format.
            string format = "{0} {1}x{1} [ ";
            output = String.Format(format, halfBandwidth_, order_, order_);
            sb.Append(output);
            for(int i=0; i < order_; i++)
            {
                for(int j=0; j < order_; j++)
                {
                    if (j - i > halfBandwidth_ || i - j > halfBandwidth_)
                        if (useFormatString) sb.Append(nullDoubleComplex.ToString(formatString));
                        else sb.Append(nullDoubleComplex);
                    else if (useFormatString)
                        sb.Append(this[i,j].ToString(formatString));
                    else
                        sb.Append(this[i,j]);
                    sb.Append(' ');
                    // Rows are separated by an extra space, not a newline, so the whole matrix
                    // stays on one line ending with ']'.
                    if (j == order_-1 && i < order_-1) sb.Append(' ');
                }
            }
            sb.Append(']');
            return sb.ToString();           
        }
        
        private int DataIndex(int r, int c)
        {
            // Upper element (r,c) sits at (halfBandwidth + r - c) + c*(halfBandwidth+1), which
            // simplifies to this expression. Lower elements use their mirror position. For
            // halfBandwidth 2, (0,2) maps to 6 and (1,1) maps to 5.
            if (c >= r) return r+halfBandwidth_+c*(halfBandwidth_);
            else return c+halfBandwidth_+r*(halfBandwidth_);
        }
        
        private bool CheckSize(int r, int c)
        {
            return (order_ == r && order_ == c);
        }
        
        private Slice DiagonalSlice(int k)
        {
            // A negative k maps to the matching superdiagonal, whose stored entries are not
            // conjugated.
            k= k >= 0 ? k : -k;
            if (k > halfBandwidth_) 
            {
                string msg = String.Format("Diagonal {0} exceeds the upper bandwidth {1}", k, halfBandwidth_);
                throw new IndexOutOfRangeException(msg);        
            }
            // Starts at element (0,k) and steps one column, halfBandwidth+1 entries, at a time.
            // For halfBandwidth 2, order 5 and k 1, the indices are 4, 7, 10 and 13.
            return new Slice(DataIndex(0, k), order_-k, halfBandwidth_+1);
        }
        
        /// <summary>
        /// Forces the diagonal of the matrix to be real.
        /// </summary>
        /// 
        /// <para>MakeDiagonalReal() forces the diagonal elements of the matrix
        /// to be real by setting the imaginary part of
        /// the diagonal element to zero.
        /// </para>
        /// 
        /// <seealso cref="IsDiagonalReal()"/>
        public void MakeDiagonalReal()
        {
            MatrixDotNetBlas.BandedMakeDiagonalReal(order_, 
                dataVector_.DataBlock, dataVector_.Stride, halfBandwidth_);
        }
        
        /// <summary>
        /// Checks whether the diagonal  of a valid Hermitian matrix is real. 
        /// </summary>
        /// <returns><c>true</c> if the diagonal (all elements of the form (k,k)) 
        /// of a valid Hermitian matrix is real; <c>false</c> otherwise.</returns>
        /// 
        /// <seealso cref="MakeDiagonalReal()"/>
        public bool IsDiagonalReal()
        {
            return MatrixDotNetBlas.BandedIsDiagonalReal(order_, 
                dataVector_.DataBlock, dataVector_.Stride, halfBandwidth_);
        }

        public DoubleHermitianBandMatrix Transpose()
        {
            DoubleComplexVector dataVectorTranspose = 
                new DoubleComplexVector(dataVector_.Length);
            MatrixDotNetBlas.Transpose(order_, 
                dataVector_.DataBlock, dataVector_.Stride,
                halfBandwidth_, dataVectorTranspose.DataBlock);
            // The result owns a freshly allocated vector of the same length, not shared with this
            // matrix.
            return new DoubleHermitianBandMatrix(dataVectorTranspose, 
                order_, halfBandwidth_);
        }

        /// <summary>
        /// Negate each element of this <c>DoubleHermitianBandMatrix</c> matrix.
        /// </summary>
        public static DoubleHermitianBandMatrix Negate (DoubleHermitianBandMatrix A)
        {
            return -A;
        }

        /// <summary>
        /// Add two <c>DoubleHermitianBandMatrix</c>s.
        /// </summary>
        ///
        /// <returns>A new <c>DoubleHermitianBandMatrix</c>; the result of
        /// the addition.</returns>
        ///
        public static DoubleHermitianBandMatrix Add (DoubleHermitianBandMatrix A, 
            DoubleHermitianBandMatrix B)
        {
            return A + B;
        }
        
        /// <summary>
        /// Subtract two <c>DoubleHermitianBandMatrix</c>s.
        /// </summary>
        ///
        /// <returns>A new <c>DoubleHermitianBandMatrix</c>; the result of
        /// the subtraction.</returns>
        ///
        public static DoubleHermitianBandMatrix Subtract (DoubleHermitianBandMatrix A, 
            DoubleHermitianBandMatrix B)
        {
            return A - B;
        }

       /// <summary>
        /// Elementwise multiplication  of two <c>DoubleHermitianBandMatrix</c>es.
        /// </summary>
        public static DoubleHermitianBandMatrix Multiply (DoubleHermitianBandMatrix A, 
            DoubleHermitianBandMatrix B)    
        {
            return A * B;
        }
        
         /// <summary>
        /// Scalar multiplication of a <c>DoubleComplex</c> and a
        /// <c>DoubleHermitianBandMatrix</c>.
        /// </summary>
        public static DoubleHermitianBandMatrix Multiply (DoubleComplex a, 
            DoubleHermitianBandMatrix A) 
        {
            return a * A;
        }
        
         /// <summary>
        /// Scalar multiplication of a <c>DoubleComplex</c> and a
        /// <c>DoubleHermitianBandMatrix</c>.
        /// </summary>
        public static DoubleHermitianBandMatrix Multiply (DoubleHermitianBandMatrix A, 
            DoubleComplex a) 
        {
            return A * a;
        }

        /// <summary>
        /// Divides each element of a <c>DoubleHermitianBandMatrix</c> by 
        /// each element of  another <c>DoubleHermitianBandMatrix</c>.
        /// </summary>
        public static DoubleHermitianBandMatrix Divide  (DoubleHermitianBandMatrix A, 
            DoubleHermitianBandMatrix B) 
        {
            return A / B;
        }
        
        /// <summary>
        /// Divides a DoubleComplex scalar (numerator) by each element of a <c>DoubleHermitianBandMatrix</c>
        /// (denominator).
        /// </summary>
        public static DoubleHermitianBandMatrix Divide  (DoubleComplex a, 
            DoubleHermitianBandMatrix A) 
        {
            return a / A;
        }
        
        /// <summary>
        /// Divides each element of a <c>DoubleHermitianBandMatrix</c> (numerator)
        /// by a DoubleComplex scalar (denominator).
        /// </summary>
        public static DoubleHermitianBandMatrix Divide  (DoubleHermitianBandMatrix A, 
            DoubleComplex a) 
        {
            return A / a;
        }
        
        /// <summary>
        /// Implicit conversion from a DoubleSymBandMatrix to DoubleHermitianBandMatrix.
        /// </summary>
        /// 
        /// <param name="A">The DoubleSymBandMatrix to convert.</param>
        /// 
        /// <returns>The result of the conversion.</returns>
        /// 
        public static implicit operator DoubleHermitianBandMatrix (DoubleSymBandMatrix A)
        {
            // The cast vector is used as band storage in this class's layout. The constructor only
            // rejects a vector shorter than Order*(HalfBandwidth+1).
            return new DoubleHermitianBandMatrix((DoubleComplexVector) A.DataVector, A.Order, A.HalfBandwidth);
        }

        /// <summary>
        /// Unary plus of a <c>DoubleHermitianBandMatrix</c>.
        /// </summary>
        /// 
        /// <return> The given <c>DoubleHermitianBandMatrix</c> itself.
        /// </return>
        /// 
        public static DoubleHermitianBandMatrix operator+ (DoubleHermitianBandMatrix A)
        {
            // Returns the same instance, not a copy.
            return A;
        }
        
        /// <summary>
        /// Negates a <c>DoubleHermitianBandMatrix</c>
        /// </summary>
        /// <returns>The negation of the this <c>DoubleHermitianBandMatrix</c>.</returns>
        public static DoubleHermitianBandMatrix operator- (DoubleHermitianBandMatrix A)
        {
            // Both (i,j) and (j,i) are written. The lower write stores conj(-conj(v)) = -v, the
            // same as the upper write. Out-of-band positions are skipped and stay zero.
            DoubleHermitianBandMatrix negA = new DoubleHermitianBandMatrix(A.order_, A.halfBandwidth_);
            for(int i=0; i < A.order_; i++)
            {
                for(int j=0; j < A.order_; j++)
                {
                    if (j - i > A.halfBandwidth_ || i - j > A.halfBandwidth_) continue;
                    negA[i,j] = -A[i,j];
                }
            }
            return negA;
        }


        /// <summary>
        /// Determines whether two <c>DoubleHermitianBandMatrices</c>s are 
        /// equal.
        /// </summary>
        /// <returns><c>true</c> if the values of the two instances are
        /// equal, otherwise <c>false</c>.</returns>
        public static bool operator== (DoubleHermitianBandMatrix A, DoubleHermitianBandMatrix B)
        {
            // Two nulls compare equal, a null on only one side compares unequal, and Equals
            // handles a null B.
            if ((Object) A == null) return (Object) B == null;
            return A.Equals(B);
        }
        
        /// <summary>
        /// Determines whether two <c>DoubleHermitianBandMatrices</c>s are not
        /// equal.
        /// </summary>
        ///
        /// <returns><c>true</c> if the values of the two instances are not 
        /// equal, otherwise <c>false</c>.</returns>
        public static bool operator!= (DoubleHermitianBandMatrix A, DoubleHermitianBandMatrix B)
        {
            return !(A == B);
        }


        /// <summary>
        /// Adds one DoubleHermitianBandMatrix to another.
        /// </summary>
        /// 
        /// <returns>The sum of the DoubleHermitianBandMatrices.
        /// </returns>
        /// 
        public static DoubleHermitianBandMatrix operator+ (DoubleHermitianBandMatrix A, DoubleHermitianBandMatrix B)
        {
            if (A.order_ != B.order_)
                throw new MismatchedSizeException("Adding Hermitian banded matrices", A.order_, A.order_, B.order_, B.order_);
            
            DoubleHermitianBandMatrix bigBand, smallBand;
            // The sum keeps the wider band. Diagonals both operands store are added; the remaining
            // ones come from the wider operand alone, since the other is zero there. For half
            // bandwidths 2 and 1, diagonals 0 and 1 are sums and diagonal 2 is copied.
            if (A.halfBandwidth_ >= B.halfBandwidth_)
            {
                bigBand = A;
                smallBand = B;
            }
            else
            {
                bigBand = B;
                smallBand = A;
            }
            DoubleHermitianBandMatrix c = 
                new DoubleHermitianBandMatrix(A.order_, bigBand.halfBandwidth_);
            int k;
            Slice ss = Slice.All;
            // c.Diagonal(k) is a slice of c's storage, so writing into it fills c.
            for (k = 0; k <= c.halfBandwidth_; k++) 
                if (k <= smallBand.halfBandwidth_)
                    DoubleComplexVector.Add(A.Diagonal(k), B.Diagonal(k), c.Diagonal(k));
                else 
                    c.Diagonal(k)[ss] = bigBand.Diagonal(k);
            return c;
        }
        
        /// <summary>
        /// Subtracts one DoubleHermitianBandMatrix from another.
        /// </summary>
        /// 
        /// <returns>The difference of the DoubleHermitianBandMatrices.
        /// </returns>
        /// 
        public static DoubleHermitianBandMatrix operator- (DoubleHermitianBandMatrix A, DoubleHermitianBandMatrix B)
        {
            if (A.order_ != B.order_)
                throw new MismatchedSizeException("Subtracting Hermitian banded matrices", A.order_, A.order_, B.order_, B.order_);
            
            DoubleHermitianBandMatrix bigBand, smallBand;
            bool reverseOrder;
            if (A.halfBandwidth_ >= B.halfBandwidth_)
            {
                bigBand = A;
                smallBand = B;
                reverseOrder = false;
            }
            else
            {
                bigBand = B;
                smallBand = A;
                // When B has the wider band, its extra diagonals enter the difference negated. A
                // with halfBandwidth 1 minus B with halfBandwidth 2 gives diagonal 2 equal to
                // minus B's diagonal 2.
                reverseOrder = true;
            }
            DoubleHermitianBandMatrix c = 
                new DoubleHermitianBandMatrix(A.order_, bigBand.halfBandwidth_);
            int k;
            Slice ss = Slice.All;
            for (k = 0; k <= c.halfBandwidth_; k++) 
                if (k <= smallBand.halfBandwidth_)
                    DoubleComplexVector.Subtract(A.Diagonal(k), B.Diagonal(k), c.Diagonal(k));
                else 
                {
                    DoubleComplexVector big = bigBand.Diagonal(k);
                    DoubleComplexVector cDiag = c.Diagonal(k);
                    if (reverseOrder)
                    {
                        for (int i = 0; i < big.Length; i++)
                            cDiag[i] = -big[i];
                    }
                    else
                        cDiag[ss] = big;
                }
            return c;
        }
        
        /// <summary>
        /// Multiplies together two <c>DoubleHermitianBandMatrix</c>s.
        /// </summary>
        /// <returns>The product of the two <c>DoubleHermitianBandMatrices</c>.</returns>
        public static DoubleHermitianBandMatrix operator* (DoubleHermitianBandMatrix A, 
            DoubleHermitianBandMatrix B)
        {
            if (A.order_ != B.order_)
                throw new MismatchedSizeException("Multiplying banded matrices", A.order_, A.order_, B.order_, B.order_);
            
            // Elementwise product: outside the narrower band one factor is zero, so the result
            // takes the smaller half bandwidth. It stays Hermitian because conj(a*b) =
            // conj(a)*conj(b).
            int halfBandwidth = A.halfBandwidth_ < B.halfBandwidth_ ? A.halfBandwidth_ : B.halfBandwidth_ ;
            DoubleHermitianBandMatrix c = new DoubleHermitianBandMatrix(A.order_, halfBandwidth);
            for (int k = 0; k <= c.halfBandwidth_; k++) 
                DoubleComplexVector.Multiply(A.Diagonal(k), B.Diagonal(k), c.Diagonal(k));
            return c;
        }

        public static DoubleHermitianBandMatrix operator* (DoubleComplex s, DoubleHermitianBandMatrix A)
        {
            DoubleHermitianBandMatrix sT = new DoubleHermitianBandMatrix(A.order_, A.halfBandwidth_);
            // Only the stored diagonals 0 through halfBandwidth are scaled; lower elements still
            // read back as conjugates of these.
            for (int k = 0; k <= sT.halfBandwidth_; k++) 
                DoubleComplexVector.Multiply(s, A.Diagonal(k), sT.Diagonal(k));
            return sT;
        }
        
        public static DoubleHermitianBandMatrix operator* (DoubleHermitianBandMatrix A, DoubleComplex s)
        {
            return s*A;
        }

        /// <summary>
        /// Divides each element of a <c>DoubleHermitianBandMatrix</c> (dividend)
        /// by each element of another <c>DoubleHermitianBandMatrix</c> (divisor).
        /// </summary>
        public static DoubleHermitianBandMatrix operator/ (DoubleHermitianBandMatrix A, 
            DoubleHermitianBandMatrix B)
        {
            if (A.order_ != B.order_) 
                throw new MismatchedSizeException("Dividing banded matrices", A.order_, A.order_, B.order_, B.order_);
            // B is zero outside its band, so A's band may not be wider than B's. Only B's
            // diagonals up to A's half bandwidth are used.
            if (A.halfBandwidth_ > B.halfBandwidth_) 
                throw new MismatchedSizeException("Dividing banded matrices, incompatible bandwidths");
            DoubleHermitianBandMatrix c = new DoubleHermitianBandMatrix(A.order_, A.halfBandwidth_);
            for (int k = 0; k <= c.halfBandwidth_; k++) 
                DoubleComplexVector.Divide(A.Diagonal(k), B.Diagonal(k), c.Diagonal(k));
            return c;
        }
        
        /// <summary>
        /// Divides a <c>DoubleComplex</c> scalar (numerator) by each element
        /// of a <c>DoubleHermitianBandMatrix</c> (denominator).
        /// </summary>
        public static DoubleHermitianBandMatrix operator/ (DoubleComplex s, 
            DoubleHermitianBandMatrix A)
        {
            // The result keeps A's band, so out-of-band positions stay zero rather than holding s
            // divided by zero.
            DoubleHermitianBandMatrix sA = new DoubleHermitianBandMatrix(A.order_, A.halfBandwidth_);
            for (int k = 0; k <= sA.halfBandwidth_; k++) 
                DoubleComplexVector.Divide(s, A.Diagonal(k), sA.Diagonal(k));
            return sA;
        }
        
        /// <summary>
        ///  Divides each element of a <c>DoubleHermitianBandMatrix</c> (numerator)
        ///  by a <c>DoubleComplex</c> scalar (denominator). 
        /// </summary>
        public static DoubleHermitianBandMatrix operator/ (DoubleHermitianBandMatrix A,
            DoubleComplex s)
        {
            DoubleHermitianBandMatrix As = new DoubleHermitianBandMatrix(A.order_, A.halfBandwidth_);
            for (int k = 0; k <= As.halfBandwidth_; k++) 
                DoubleComplexVector.Divide(A.Diagonal(k), s, As.Diagonal(k));
            return As;
        }

        private static LicenseChecker license = new LicenseChecker();
    }
}
