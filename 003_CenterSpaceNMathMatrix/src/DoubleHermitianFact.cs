using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.MatrixKernel;

namespace CenterSpace.NMath.Matrix
{
	/// <summary>
	/// Factorization class for Hermitian matrices.
	/// </summary>
	/// <remarks> Many of the linear algebra routines whose names end in "Fact" perform 
	/// factorization, whereas those ending in "Solve" perform linear solves using the
	/// factorization obtaining from a "Fact" call.</remarks>
	/// 
	/// <seealso cref="DoubleHermitianMatrix"/>
	
	[Serializable()]
	public class DoubleHermitianFact : ICloneable, ISerializable
	{
        
		#region Constructors
		
		/// <summary>
		/// Used by Clone, which sets every field itself.
		/// </summary>
		internal DoubleHermitianFact()
		{}
		
		/// <summary> Creates a DoubleHermitianFact object from a DoubleHermitianMatrix.
		/// </summary>
		/// <param name= "A">DoubleHermitianMatrix to factor.</param>
		public DoubleHermitianFact(DoubleHermitianMatrix A)
		{	
			Factor(A);
		}
		
		/// <summary>
		/// Factory constructor.
		/// </summary>
		/// <param name="si">Serialization info.</param>
		/// <param name="ctx">Streaming context.</param>
		public DoubleHermitianFact(SerializationInfo si, StreamingContext ctx)
		{
			factorization_ = (DoubleHermitianMatrix)si.GetValue(FactorizationName, typeof(DoubleHermitianMatrix));
			info_ = (int)si.GetValue(InfoName, typeof(int));
			oneNorm_ = (double)si.GetValue(OneNormName, typeof(double));
			ipiv_ = (int[])si.GetValue(PivotsName, typeof(int[]));
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets number of matrix rows.
		/// </summary>
		public int Rows
		{
			get 
			{
				return factorization_.Rows;
			}
		}
		
		/// <summary>
		/// Gets number of matrix columns.
		/// </summary>
		public int Cols
		{
			get 
			{
				return factorization_.Cols;
			}
		}
		
		/// <summary>
		/// Determines whether the factorization found a singularity
		/// </summary>
		/// <value>True iff Factor(DoubleHermitianMatrix) determined that the factored
		/// matrix was singular -- i.e., has determinant equal to zero -- for the 
		/// last matrix factored, false otherwise.</value>		
		public bool IsSingular 
		{
			get
			{
				// Only a positive info from SymFact counts as singular.
				return ( info_ > 0 ) ;
			}
		}
		
		/// <summary>
		/// Determines whether the factorization has determined that the factored matrix is 
		/// nonsingular.
		/// </summary>
		/// <value>
		/// True iff <c>Factor(DoubleHermitianMatrix)</c> determined that the matrix was
		/// nonsingular for the last matrix factored, false otherwise.	
		/// </value>		
		public bool IsGood
		{
			get
			{
				return !IsSingular;
			}
		}
		
		#endregion
		
		/// <overloads>
		/// Factors a DoubleHermitianMatrix.
		/// </overloads>
		/// 
		/// <summary> Factors a representation of a complex Hermitian matrix.
		/// </summary>
		/// <param name= "A">DoubleHermitianMatrix to factor.</param>
		public void Factor(DoubleHermitianMatrix A)
		{
			Factor(A, true);
		}
		
		/// <overloads> 
		/// Solves a complex Hermitian linear system of equations using a previously calculated 
		/// factorization.
		/// </overloads> 
		/// 
		/// <summary> Solve a DoubleComplexMatrix system A'x = B, where A'  is the matrix represented 
		/// by this previouysly created object (presumably with Factor).  Use when you 
		/// have multiple right hand sides. 
		/// </summary>
		/// <param name= "B">DoubleComplexMatrix of right hand sides.</param>
		/// <returns> The solution matrix x.</returns>
		public DoubleComplexMatrix Solve(DoubleComplexMatrix B)
		{
			if (!IsGood)
				throw new SingularMatrixException("Attempted linear solve with an singular matrix.");
			if (factorization_.Rows != B.Rows) 
				throw new MismatchedSizeException("Linear solve", factorization_.Rows, B.Rows);
			
			// The solution is written into X, so B is cloned first and left intact. B.Cols is the
			// number of right-hand sides, and X.Rows is the leading dimension.
			DoubleComplexMatrix X = (DoubleComplexMatrix)B.Clone();
			int info = MatrixDotNetBlas.SolveSymFromFact(factorization_.Order, B.Cols,
				factorization_.DataVector.DataBlock, ipiv_, 
				X.DataBlock, X.Rows);

			// A negative info names the bad argument by position, as -info.
			if (info < 0)
			{
				string msg = String.Format("Ivalid parameter in call to MatrixDotNetBlas.SolveSymPDTriDiagFromFact: {0}",-info);
				throw new NMathException(msg);
			}
			return X;
		}
		
		/// <summary> Solve a DoubleComplexVector system A'x = b, where A'  is the matrix represented by 
		/// this previously created object (presumably with Factor). 
		/// </summary>
		/// <param name= "b">DoubleComplexVector right hand side.</param>
		/// <returns> DoubleComplexVector solution vector.</returns>
		public DoubleComplexVector Solve(DoubleComplexVector b)
		{
			// A single right-hand side is solved as a one-column matrix.
			DoubleComplexMatrix B = new DoubleComplexMatrix(b);
			DoubleComplexMatrix X = Solve(B);
			return X.Col(0);
		}
		
    /// <overloads>
		/// Computes the inverse of a Hermitian matrix using factorization.
		/// </overloads>
		/// 
		/// <summary> Computes and returns the inverse of the factored matrix.
		/// </summary> 
		/// <returns>The inverse.</returns>    
		public DoubleHermitianMatrix Inverse()
		{
			if (!IsGood)
				throw new SingularMatrixException("Attempted to invert an invalid factorization.");
			
			// Inversion works in place on a clone, so the factorization stays usable for later
			// solves.
			DoubleHermitianMatrix inverse = (DoubleHermitianMatrix)factorization_.Clone();
			int info = MatrixDotNetBlas.InverseFromSymFact(inverse.Order, 
				inverse.DataVector.DataBlock, ipiv_);
			
			if (info > 0) throw new SingularMatrixException("Attempted to invert a singular matrix.");
			if (info < 0) 
			{ 
				string msg = String.Format("Ivalid parameter in call to MatrixDotNetBlas.InverseFromSymPDFact: {0}",-info);
				throw new NMathException(msg);
			}
			return inverse;       
		}
		
		/// <summary> Returns the determinant that is the product of the values in the diagonal of
		///  D in the factorization A = L*D*L'. </summary> 
		/// <returns>The determinant.</returns>
		public DoubleComplex Determinant()
		{
			// A singular factorization gives determinant zero without reading the pivots.
			if (!IsGood) return new DoubleComplex(0);
			
			DoubleComplex det = new DoubleComplex(1);
			// A positive pivot marks a 1-by-1 block whose diagonal entry is a factor. A negative
			// pivot opens a 2-by-2 block over rows k and k+1, which contributes once,
			// d11*d22 - |d12|^2; the loop steps past k+1.
			for (int k = 0; k < factorization_.Order; k++) 
				if (ipiv_[k] > 0) det *= factorization_[k,k];
				else if (ipiv_[k++] < 0)
					det *= factorization_[k-1,k-1]*factorization_[k,k] - 
						factorization_[k-1, k]*factorization_[k,k-1];
			return det;
		}
		
		/// <summary>
		/// Returns an estimate of the reciprocal of the 1-norm condition number of the
		/// factored matrix.
		/// </summary>
		/// <returns>Double precision floating point reciprocal of the condition number.</returns>
		public double ConditionNumber()
		{
			// Reciprocal condition number; 0 stands for a singular matrix.
			if (!IsGood) return 0.0;

			double cond = MatrixDotNetBlas.CondNumberFromSymFact(factorization_.Order, 
				factorization_.DataVector.DataBlock, ipiv_, oneNorm_);
			// A negative result is an error code, and its negation names the bad argument.
			if(cond < 0.0)
			{
				string msg = String.Format("Ivalid parameter in call to MatrixDotNetBlas.CondNumberFromSymPDFact: {0}",-cond);
				throw new NMathException(msg);
			}
			return cond;
		}
		
		/// <summary>
		/// Method to support .Net serialization interface, ISerializable.
		/// </summary>
		public void GetObjectData (SerializationInfo si, StreamingContext ctx)
		{
			si.AddValue( FactorizationName, factorization_ );
			si.AddValue( InfoName, info_ );
			si.AddValue( OneNormName, oneNorm_ );
			si.AddValue( PivotsName, ipiv_ );
		}

    /// <summary>
    /// Creates an exact copy of this DoubleHermitianFact object.
    /// </summary>
    /// <returns>The DoubleHermitianFact copy.</returns>
    public Object Clone()
    {
      DoubleHermitianFact copy = new DoubleHermitianFact();
      copy.factorization_ = (DoubleHermitianMatrix) factorization_.Clone();
      copy.oneNorm_ = oneNorm_;
      copy.info_ = info_;
      // Pivots go into a new array, so the clone shares no state with this object.
      copy.ipiv_ = new int[ipiv_.Length];
      Array.Copy(ipiv_, copy.ipiv_, ipiv_.Length);
      return copy;
    }

    /// <summary>
    /// The one-norm is taken from A before factoring, because the clone is overwritten by the
    /// factors; -1 marks that no norm was computed. A itself is not modified. ipiv_ holds one pivot
    /// per row, and a positive info_ marks the matrix singular.
    /// </summary>
    internal void Factor(DoubleHermitianMatrix A, bool estimateCond)
    {
      if (estimateCond)
        oneNorm_ = MatrixFunctions.OneNorm(A); 
      else
        oneNorm_ = -1.0;

      factorization_ = (DoubleHermitianMatrix) A.Clone();
      ipiv_ = new int[factorization_.Order];
      info_ = MatrixDotNetBlas.SymFact(factorization_.Order, factorization_.DataVector.DataBlock, ipiv_);
    }

    private DoubleHermitianMatrix factorization_;
    private double oneNorm_;
    private int[] ipiv_;
    private int info_;

    private static LicenseChecker license = new LicenseChecker();
    private const string InfoName = "Info";
    private const string OneNormName = "OneNorm";
    private const string FactorizationName = "Factorization";
    private const string PivotsName = "Pivots";
	}
}
