/*
 * Holds the settings for a singular value decomposition (which singular vectors to compute, full
 * or reduced size, and a truncation tolerance) and applies them in GetDecomp to produce a
 * FloatSVDecomp of a given matrix. Clone and the serialization pair copy only these four settings,
 * never a decomposition. A default instance asks for both vector sets in reduced size with no
 * truncation.
 */
using System;
using System.Runtime.Serialization;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Matrix
{
    [Serializable]
    public class FloatSVDecompServer : ICloneable, ISerializable
    {

        #region Constructors

        public FloatSVDecompServer() { }


        #region Serialization

        private const string ComputeLeftVectorsName = "ComputeLeftVectors";
        private const string ComputeRightVectorsName = "ComputeRightVectors";
        private const string ComputeFullName = "ComputeFull";
        private const string ToleranceName = "Tolerance";

        public FloatSVDecompServer( SerializationInfo si, StreamingContext ctx )
        {
            computeLeftVectors_ = si.GetBoolean( ComputeLeftVectorsName );
            computeRightVectors_ = si.GetBoolean( ComputeRightVectorsName );
            computeFull_ = si.GetBoolean( ComputeFullName );
            // Read back as the float that GetObjectData stored under this name.
            tolerance_ = (float)( si.GetValue( ToleranceName, typeof( float ) ) );
        }
        #endregion

        #endregion

        #region Properties

        public bool ComputeLeftVectors
        {
            get
            {
                return computeLeftVectors_;
            }
            set
            {
                computeLeftVectors_ = value;
            }
        }


        public bool ComputeRightVectors
        {
            get { return computeRightVectors_; }
            set { computeRightVectors_ = value; }
        }


        public bool ComputeFull
        {
            get { return computeFull_; }
            set { computeFull_ = value; }
        }


        public float Tolerance
        {
            get { return tolerance_; }
            set { tolerance_ = value; }
        }
        #endregion

        /// <summary>
        /// Each call factors a fresh copy of A, so A itself is left unchanged. When neither vector
        /// set is requested, ComputeFull has no effect on the factorization.
        /// </summary>
        public FloatSVDecomp GetDecomp( FloatMatrix A )
        {
            // Compute SVD of the matrix
            FloatSVDecomp svd =
              new FloatSVDecomp( A, computeLeftVectors_,
                computeRightVectors_, computeFull_ );

            // Truncate if a tolerance has been set
            if( tolerance_ > 0 )
                svd.Truncate( tolerance_, computeFull_ );

            return svd;
        }


        public object Clone()
        {
            FloatSVDecompServer clone = new FloatSVDecompServer();
            clone.computeLeftVectors_ = computeLeftVectors_;
            clone.computeRightVectors_ = computeRightVectors_;
            clone.computeFull_ = computeFull_;
            clone.tolerance_ = tolerance_;
            return clone;
        }


        public void GetObjectData( SerializationInfo si, StreamingContext ctx )
        {
            si.AddValue( ComputeLeftVectorsName,
              computeLeftVectors_ );
            si.AddValue( ComputeRightVectorsName,
              computeRightVectors_ );
            si.AddValue( ComputeFullName, computeFull_ );
            si.AddValue( ToleranceName, tolerance_ );
        }

        #region Private methods, properties, and fields

        private bool computeLeftVectors_ = true;
        private bool computeRightVectors_ = true;
        private bool computeFull_ = false;
        /// <summary>
        /// A value of -1 or any value at or below zero leaves GetDecomp untruncated.
        /// </summary>
        private float tolerance_ = -1.0F;

        private static LicenseChecker license = new LicenseChecker();
        #endregion

    }
}
