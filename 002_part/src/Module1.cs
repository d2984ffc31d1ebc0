/*
 * Helpers over raw native memory that stand in for small inline C++ routines: each one reads or
 * writes the first 8 bytes of a container header, returns one of its pointer arguments, or checks
 * a count before allocating. Sequence-like types keep their element data pointer in those first 8
 * bytes. The element accessors and the iterator builders both read that pointer, so they must see
 * the same layout. Allocation runs in a fixed order: reject a zero count, check it against a
 * per-element-size ceiling, call @new, then call aiuw on failure. The only shared state is the
 * static fsu handle used by ReleaseLibrary.
 */
using System;
partial class Module1 {
    /// <summary>
    /// Sets fsu to null after FreeLibrary, so a second call finds null and skips the release
    /// instead of passing the same handle again.
    /// </summary>
    static unsafe void ReleaseLibrary () {
        if (fsu != null) {FreeLibrary(fsu); fsu = null;}
    }
    static double abs (double _X) {return (double)Math.Abs(_X);}
    /// <summary>
    /// Copies _Rhs into a through __ExceptionPtrCopy and returns a, so assignments can be chained
    /// the way an assignment operator returns its left side.
    /// </summary>
    static unsafe std.exception_ptr* AssignExceptionPtr (std.exception_ptr* a, std.exception_ptr* _Rhs) {
        __ExceptionPtrCopy((void*)a, (void*)_Rhs);
        return a;
    }
    /// <summary>
    /// The smallest positive normal double under IEEE 754; smaller nonzero magnitudes are
    /// subnormal.
    /// </summary>
    static double MinNormalDouble () {
        return 2.2250738585072014E-308;
    }
    /// <summary>
    /// The gap between 1.0 and the next larger double, that is 2 to the power -52.
    /// </summary>
    static double DoubleEpsilon () {
        return 2.2204460492503131E-16;
    }
    /// <summary>
    /// Placement form: no memory is allocated, and the caller's address comes back unchanged, so
    /// the object is built in storage the caller already owns.
    /// </summary>
    static unsafe void* PlacementNew (UInt64 __unnamed000, void* _Where) {return _Where;}
    /// <summary>
    /// The two-argument form does nothing; the one-argument delete called elsewhere in this file is
    /// a separate overload.
    /// </summary>
    static unsafe void delete (void* A_0, void* A_1) {}
    /// <summary>
    /// A zero count returns _First1 at once without calling memmove. Any other count goes through
    /// memmove, which handles overlapping source and destination ranges.
    /// </summary>
    static unsafe sbyte* MoveBytes (sbyte* _First1, sbyte* _First2, UInt64 _Count) {
        return (_Count==0) ? _First1 : (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
    }
    static unsafe void CopyByte (sbyte* _Left, sbyte* _Right) {*_Left = *_Right;}
    /// <summary>
    /// Compares the pointed-to values, not the addresses: two different ints that both hold 5 give
    /// true.
    /// </summary>
    static unsafe bool IsEqualInt (int* _Left, int* _Right) {return *_Left==*_Right ? true : false;}
    static int NegativeOne () {
        return -1;
    }
    static unsafe void InitIteratorBase (std._Iterator_base0* a, void* A_0) {}
    static unsafe void ResetIteratorBase12 (std._Iterator_base12* a) {}
    static unsafe std.DwHandle* AssignDwHandle (std.DwHandle* a, std.DwHandle* A_0) {return a;}
    /// <summary>
    /// The runtime error, system error and ios failure destructors all cast to the exception base
    /// and pass it to aiuv, so they share one teardown path.
    /// </summary>
    static unsafe void DestroyRuntimeError (std.runtime_error* a) {aiuv((std.exception*)a);}
    /// <summary>
    /// Identity test on addresses. Two category objects are equal only when they are the same
    /// object, whatever their contents.
    /// </summary>
    static unsafe bool IsSameCategory (std.error_category* a, std.error_category* _Right) {return (IntPtr)a==(IntPtr)_Right ? true : false;}
    /// <summary>
    /// The error value is the int stored at offset zero of the record; GetErrorConditionValue reads
    /// a condition in the same way.
    /// </summary>
    static unsafe int GetErrorCodeValue (std.error_code* a) {
        return (*(int*)(a+0x0));
    }
    static unsafe int GetErrorConditionValue (std.error_condition* a) {
        return (*(int*)(a+0x0));
    }
    static unsafe void DestroySystemError (std.system_error* a) {aiuv((std.exception*)a);}
    static unsafe void DestroyIosFailure (std.ios_base.failure* a) {aiuv((std.exception*)a);}
    static unsafe std._Ignore* PassThroughIgnore (std._Ignore* a) {return a;}
    static unsafe std.eo* AssignEoValue (std.eo* a, std.eo* A_0) {return a;}
    static void NoOpA () {
    }
    /// <summary>
    /// Wraps malloc. Calls uwz only when malloc returns null for a nonzero size, because the C
    /// standard lets malloc(0) return null legitimately. In both cases _Ptr is then returned as it
    /// is.
    /// </summary>
    static unsafe void* AllocateRaw (UInt64 size) {
        void* _Ptr = malloc(size);
        if (((Int64)_Ptr== (Int64)IntPtr.Zero)&&size!=0) {uwz();}
        return _Ptr;
    }
    static unsafe void FreeRaw (void* ptr) {
        free((void*)ptr);
    }
    /// <summary>
    /// The threshold is inclusive: max_std_funcs of 4 or more goes to aipe, and 3 or less,
    /// including negative values, goes to aipf. All three pointers are passed on unchanged.
    /// </summary>
    static unsafe void SortWithLimit (int* l1, int* l2, int* l3, int max_std_funcs) {
        if (max_std_funcs>=4) {aipe(l1, l2, l3);}
        else {aipf(l1, l2, l3);}
    }
    /// <summary>
    /// Returns the low double lane of the 128-bit value, the one stored at offset zero.
    /// </summary>
    static unsafe double ReadDoubleFromVector (__m128d* a) {return *(double*)(a+0x0);}
    /// <summary>
    /// Only a strictly positive a wins. For example, a=5, b=7 gives 5, but a=0, b=7 and a=-3, b=7
    /// both give 7.
    /// </summary>
    static Int64 SelectPositiveOrLong (Int64 a, Int64 b) {return a>0 ? a : b;}
    /// <summary>
    /// Passes true and a zero size to vam; the string header is handed over as it is.
    /// </summary>
    static unsafe void ClearDxHandle (std.StdString* a) {vam(a, true, 0UL);}
    static unsafe void ClearPointVector (std.PointVector* a) {vbd(a);}
    /// <summary>
    /// Reads the data pointer from the first 8 bytes of the vector and steps 0x18 (24) bytes per
    /// Point. For example, _Pos 2 lands 48 bytes past the start. There is no bounds check, so _Pos
    /// must be below the element count.
    /// </summary>
    static unsafe API_DDU.Point* GetPointAt (std.PointVector* a, UInt64 _Pos) {return (API_DDU.Point*)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x18));}
    /// <summary>
    /// Stores the result of aiuo(_size) in the holder's only field. GetHandlePointer,
    /// DetachHandleHolder and ReleaseHandleHolder all read that same field afterwards.
    /// </summary>
    static unsafe msclr.interop.details.HandleHolder* InitHandleHolder (msclr.interop.details.HandleHolder* a, UInt64 _size) {
        (*(Int64*)(a+0x0)) = aiuo(_size);
        return a;
    }
    /// <summary>
    /// Passes whatever the field holds to aiun. After DetachHandleHolder that value is zero.
    /// </summary>
    static unsafe void ReleaseHandleHolder (msclr.interop.details.HandleHolder* a) {
        aiun((*(Int64*)(a+0x0)));
    }
    static unsafe sbyte* GetHandlePointer (msclr.interop.details.HandleHolder* a) {return (sbyte*)(*(Int64*)(a+0x0));}
    /// <summary>
    /// Transfers ownership: returns the stored pointer and zeroes the field. A later
    /// ReleaseHandleHolder then sees zero instead of the pointer the caller now owns.
    /// </summary>
    static unsafe sbyte* DetachHandleHolder (msclr.interop.details.HandleHolder* a) {
        Int64 __result = (*(Int64*)(a+0x0));
        (*(Int64*)(a+0x0)) = ((Int64)IntPtr.Zero);
        return (sbyte*)__result;
    }
    static unsafe Eigen.Vector3* ReturnVector3 (Eigen.Vector3* a) {return a;}
    static unsafe void ClearDoubleVector (std.DoubleVector* a) {vce(a);}
    /// <summary>
    /// Same layout as GetPointAt, but with an 8-byte stride: the address of element _Pos is data +
    /// _Pos*8. The pointer, Vector3d and Ib accessors below use the same 8-byte step.
    /// </summary>
    static unsafe double* GetDoubleAt (std.DoubleVector* a, UInt64 _Pos) {return (double*)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x8));}
    static unsafe void ClearPointerVector (std.PointerVector* a) {vcp(a);}
    static unsafe void** GetPointerAt (std.PointerVector* a, UInt64 _Pos) {return (void**)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x8));}
    static unsafe void ClearVector3dVector (std.Vector3dVector* a) {vcy(a);}
    static unsafe alverex.Vector3dData** GetVector3dAt (std.Vector3dVector* a, UInt64 _Pos) {return (alverex.Vector3dData**)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x8));}
    static unsafe void ClearIntVector (std.MapNode* a) {vdh(&((*(std.MapNode*)a)));}
    /// <summary>
    /// Treats the MapNode header as an int vector: the data pointer is at offset zero and the
    /// stride is 4 bytes, so _Pos 3 is 12 bytes in.
    /// </summary>
    static unsafe int* GetIntAt (std.MapNode* a, UInt64 _Pos) {return (int*)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x4));}
    /// <summary>
    /// Frees the heap block whose address is in the first field but leaves that field as it is.
    /// Each storage must go through one of these free helpers only once per allocation.
    /// </summary>
    static unsafe void FreeDoubleStorage (Eigen.DoubleStorage* a) {free((void*)(*(Int64*)(a+0x0)));}
    static unsafe Eigen.ShapeInfo* CastToMatrixBase (Eigen.MatrixRef* a) {return (Eigen.ShapeInfo*)a;}
    static unsafe void FreeIntStorage (Eigen.IntStorage* a) {free((void*)(*(Int64*)(a+0x0)));}
    static unsafe void FreePointStorage (Eigen.PointStorage* a) {free((void*)(*(Int64*)(a+0x0)));}
    static unsafe void FreeVector3Storage (Eigen.Vector3Storage* a) {free((void*)(*(Int64*)(a+0x0)));}
    static unsafe void FreeFaStorage (Eigen.FaStorage* a) {free((void*)(*(Int64*)(a+0x0)));}
    static unsafe void FreeIbStorage (Eigen.BufferView* a) {free((void*)(*(Int64*)(a+0x0)));}
    static unsafe void ClearDoubleVectorList (std.DoubleVectorList* a) {vea(a);}
    /// <summary>
    /// Each element of the list is itself a 0x18-byte vector header, so the outer stride matches
    /// the Point and Fa strides.
    /// </summary>
    static unsafe std.DoubleVector* GetDoubleVectorAt (std.DoubleVectorList* a, UInt64 _Pos) {return (std.DoubleVector*)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x18));}
    static unsafe void ClearFaVector (std.FaVector* a) {vej(a);}
    static unsafe Eigen.Vector3* GetFaAt (std.FaVector* a, UInt64 _Pos) {return (Eigen.Vector3*)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x18));}
    /// <summary>
    /// Copy-assignment of an Ib vector: clear the target with vev, the same call ClearIbVector
    /// makes, then copy from _Right with vep.
    /// </summary>
    static unsafe std.IbVector* AssignIbVector (std.IbVector* a, std.IbVector* _Right) {
        // The self-assignment check matters. Without it, the clearing step would run on the source
        // itself before vep reads from it.
        if ((IntPtr)a!=(IntPtr)_Right) {
            vev(a);
            vep(a, _Right);
        }
        return a;
    }
    static unsafe void ClearIbVector (std.IbVector* a) {vev(a);}
    static unsafe std.IbElement* GetIbAt (std.IbVector* a, UInt64 _Pos) {return (std.IbElement*)((*(Int64*)(a+0x0))+(Int64)(_Pos*0x8));}
    static unsafe std.StringIterator* ReturnIcAllocator (std.StringIterator* a) {return a;}
    static unsafe std.StringConstIterator* ConvertIeToIg (std.IteratorBase* a, std.StringConstIterator* b) {return b;}
    static unsafe std.StringConstIterator* ReturnIgAllocator (std.StringConstIterator* a, std.StringConstIterator* b) {
        return b;
    }
    static void NoOpB () {
    }
    static unsafe Eigen.ArrayWrapper* CastArrayExprRef (Eigen.ArrayExprRef* a) {return (Eigen.ArrayWrapper*)a;}
    static unsafe double* CastArrayDataRef (Eigen.ArrayDataRef* a) {return (double*)a;}
    /// <summary>
    /// Same clear-then-copy order as AssignIbVector, using vbd (as in ClearPointVector) and then
    /// vfp. The address check stops a vector assigned to itself from being cleared first.
    /// </summary>
    static unsafe std.PointVector* AssignPointVector (std.PointVector* a, std.PointVector* _Right) {
        if ((IntPtr)a!=(IntPtr)_Right) {
            vbd(a);
            vfp(a, _Right);
        }
        return a;
    }
    /// <summary>
    /// Makes an iterator at the first element by copying the vector's data pointer into the
    /// iterator's only field. The other Copy...ToIterator helpers do the same for their element
    /// types.
    /// </summary>
    static unsafe std.PointIterator* CopyPointVectorToIterator (std.PointVector* a, std.PointIterator* b) {
        (*(API_DDU.Point**)(b+0x0))=(*(API_DDU.Point**)(a+0x0));
        return b;
    }
    /// <summary>
    /// The range-setup hooks like this one have empty bodies: the vector header and both bounds are
    /// left untouched.
    /// </summary>
    static unsafe void InitPointRange (std.PointVector* a, API_DDU.Point* A_0, API_DDU.Point* A_1) {}
    static unsafe std.PointAllocatorBase* ReturnPointAllocatorBase (std.PointAllocatorBase* a) {return a;}
    static unsafe void AssignPointTraits (std.PointTraits* a, std.PointTraits* A_0) {}
    static unsafe std.PointAllocator* ConvertPointTraitsToAllocator (std.PointTraits* a, std.PointAllocator* b) {return b;}
    static unsafe std.PointAllocator* ReturnPointAllocator (std.PointAllocator* a, std.PointAllocator* b) {
        return b;
    }
    /// <summary>
    /// Fixed 4x4 shape: both dimension queries return constants and ignore the traits pointer.
    /// </summary>
    static unsafe Int64 FixedFourRows (Eigen.FixedFourTraits* a) {
        return 4;
    }
    static unsafe Int64 FixedFourCols (Eigen.FixedFourTraits* a) {
        return 4;
    }
    static void NoOpC () {
    }
    static unsafe Eigen.Size4Info* CastFixedFourBase (Eigen.AlignmentInfo* a) {return (Eigen.Size4Info*)a;}
    /// <summary>
    /// Fixed 3x1 shape, a column of three: FixedThreeRows gives 3 and FixedOneCols gives 1.
    /// </summary>
    static unsafe Int64 FixedThreeRows (Eigen.FixedThreeTraits* a) {
        return 3;
    }
    static unsafe Int64 FixedOneCols (Eigen.FixedThreeTraits* a) {
        return 1;
    }
    static unsafe Eigen.FixedThreeTraits* ReturnFixedThree (Eigen.FixedThreeTraits* a) {return a;}
    /// <summary>
    /// Ignores all three size arguments, because the dimensions are fixed at compile time, and
    /// returns the object unchanged.
    /// </summary>
    static unsafe Eigen.FixedThreeTraits* InitFixedThree (Eigen.FixedThreeTraits* a, Int64 a_size, Int64 nbRows, Int64 nbCols) {return a;}
    static void NoOpD () {
    }
    static unsafe Eigen.Vector3* CastFixedVectorToVector3 (Eigen.FixedVector* a) {return (Eigen.Vector3*)a;}
    static unsafe double* GetFixedStorageData (Eigen.FixedStorage* a) {return (double*)a;}
    /// <summary>
    /// Copies only the data pointer. The resulting iterator equals another one, under
    /// IsEqualDoubleIterator, exactly when both hold the same address.
    /// </summary>
    static unsafe std.DoubleIterator* CopyDoubleVectorToIterator (std.DoubleVector* a, std.DoubleIterator* b) {
        (*(double**)(b+0x0))=(*(double**)(a+0x0));
        return b;
    }
    static unsafe void InitDoubleRange (std.DoubleVector* a, double* _First, double* _Last) {}
    static unsafe void InitDoubleRangeFill (std.DoubleVector* a, double* A_0, double* A_1) {}
    static unsafe std.DoubleAllocator* ReturnDoubleAllocator (std.DoubleAllocator* a) {return a;}
    static unsafe std.DoubleAllocatorRef* ConvertDoubleTraits (std.DoubleTraits* a, std.DoubleAllocatorRef* b) {return b;}
    static unsafe std.DoubleAllocatorRef* ReturnDoubleAllocatorRef (std.DoubleAllocatorRef* a, std.DoubleAllocatorRef* b) {
        return b;
    }
    static unsafe std.PointerIterator* CopyPointerVectorToIterator (std.PointerVector* a, std.PointerIterator* b) {
        (*(void***)(b+0x0))=(*(void***)(a+0x0));
        return b;
    }
    static unsafe void InitPointerRange (std.PointerVector* a, void** A_0, void** A_1) {}
    static unsafe std.PointerAllocator* ReturnPointerAllocator (std.PointerAllocator* a) {return a;}
    static unsafe std.PointerAllocatorRef* ConvertPointerTraits (std.PointerTraits* a, std.PointerAllocatorRef* b) {return b;}
    static unsafe std.PointerAllocatorRef* ReturnPointerAllocatorRef (std.PointerAllocatorRef* a, std.PointerAllocatorRef* b) {
        return b;
    }
    static unsafe void InitVector3dRange (std.Vector3dVector* a, alverex.Vector3dData** _First, alverex.Vector3dData** _Last) {}
    static unsafe void InitVector3dRangeFill (std.Vector3dVector* a, alverex.Vector3dData** A_0, alverex.Vector3dData** A_1) {}
    static unsafe std.Vector3dAllocator* ReturnVector3dAllocator (std.Vector3dAllocator* a) {
        return a;
    }
    static unsafe std.Vector3dAllocatorRef* ConvertVector3dTraits (std.Vector3dTraits* a, std.Vector3dAllocatorRef* b) {
        return b;
    }
    static unsafe std.IntIterator* CopyIntVectorToIterator (std.MapNode* a, std.IntIterator* b) {
        (*(int**)(b+0x0))=(*(int**)(a+0x0));
        return b;
    }
    static unsafe std.IntAllocator* ReturnIntAllocator (std.IntAllocator* a) {
        return a;
    }
    static unsafe std.IntAllocatorRef* ConvertIntTraits (std.IntTraits* a, std.IntAllocatorRef* b) {
        return b;
    }
    static unsafe std.IntAllocatorRef* ReturnIntAllocatorRef (std.IntAllocatorRef* a, std.IntAllocatorRef* b) {
        return b;
    }
    static void NoOpE () {
    }
    static unsafe Eigen.ShapeInfo* CastReadOnlyBase (Eigen.ReadOnlyBase* a) {return (Eigen.ShapeInfo*)a;}
    static unsafe Eigen.PairView* CastPlainBase (Eigen.PlainBase* a) {return (Eigen.PairView*)a;}
    static unsafe std.DoubleVectorAllocator* ReturnDoubleVectorAllocator (std.DoubleVectorAllocator* a) {return a;}
    static unsafe std.FaIterator* CopyFaVectorToIterator (std.FaVector* a, std.FaIterator* b) {
        (*(Eigen.Vector3**)(b+0x0))=(*(Eigen.Vector3**)(a+0x0));
        return b;
    }
    static unsafe void InitFaRange (std.FaVector* a, Eigen.Vector3* A_0, Eigen.Vector3* A_1) {}
    static unsafe std.FaAllocator* ReturnFaAllocator (std.FaAllocator* a) {return a;}
    static unsafe std.FaAllocatorRef* ConvertFaTraits (std.FaTraits* a, std.FaAllocatorRef* b) {return b;}
    static unsafe std.FaAllocatorRef* ReturnFaAllocatorRef (std.FaAllocatorRef* a, std.FaAllocatorRef* b) {
        return b;
    }
    static unsafe std.IbIterator* CopyIbVectorToIterator (std.IbVector* a, std.IbIterator* b) {
        (*(std.IbElement**)(b+0x0))=(*(std.IbElement**)(a+0x0));
        return b;
    }
    static unsafe std.IbConstIterator* CopyIbVectorToConstIterator (std.IbVector* a, std.IbConstIterator* b) {
        (*(std.IbElement**)(b+0x0))=(*(std.IbElement**)(a+0x0));
        return b;
    }
    static unsafe void InitIbRange (std.IbVector* a, std.IbElement* A_0, std.IbElement* A_1) {}
    static unsafe std.IbAllocator* ReturnIbAllocator (std.IbAllocator* a) {return a;}
    static unsafe void ConvertIbTraits (std.IbTraits* a, std.IbAllocatorRef* A_0) {}
    static unsafe std.IbAllocatorRef* ConvertIbTraitsRef (std.IbTraits* a, std.IbAllocatorRef* b) {return b;}
    static unsafe std.IbAllocatorRef* ReturnIbAllocatorRef (std.IbAllocatorRef* a, std.IbAllocatorRef* b) {
        return b;
    }
    static unsafe std.StringConstIterator* ReturnIgAllocatorSelf (std.StringConstIterator* a) {return a;}
    static unsafe std.StringConstIterator* AssignIgAllocator (std.StringConstIterator* a, std.StringIterator* _Right) {return a;}
    /// <summary>
    /// The element count is ignored; only the pointer goes to the one-argument delete. The
    /// Free...Array helpers below follow the same pattern.
    /// </summary>
    static unsafe void FreeIgBytes (std.StringConstIterator* a, sbyte* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.StringIterator* ReturnIcAllocatorRef (std.StringIterator* a, std.StringIterator* _Al) {return a;}
    static unsafe Eigen.ViewBase* ReturnViewBase (Eigen.ViewBase* a) {return a;}
    static unsafe std.PointIteratorAlt* CopyPointVectorToAlt (std.PointVector* a, std.PointIteratorAlt* b) {
        (*(API_DDU.Point**)(b+0x0))=(*(API_DDU.Point**)(a+0x0));
        return b;
    }
    /// <summary>
    /// Largest element count whose byte size, count times 24, still fits in 64 bits. It is the same
    /// ceiling that AllocatePointArray enforces.
    /// </summary>
    static unsafe UInt64 PointVectorMaxSize (std.PointVector* a) {return 768614336404564650L;}
    static unsafe void InitPointTraitsRange (std.PointTraits* a, std.PointAllocator* A_0) {}
    static unsafe std.PointAllocator* ReturnPointAllocatorSelf (std.PointAllocator* a) {return a;}
    static unsafe std.PointAllocator* AssignPointAllocator (std.PointAllocator* a, std.PointAllocatorBase* _Right) {return a;}
    static unsafe API_DDU.Point* AllocatePointArray (std.PointAllocator* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            // Rejects a count whose byte size would not fit: 768614336404564650*24 is
            // 18446744073709551600, which fits in UInt64, but one more element adds 24 and exceeds
            // UInt64.MaxValue. aiuw runs and null comes back.
            if (768614336404564650L<_Count) {aiuw(); return null;}
            // Safe from overflow because of the check above. For example, 10 Points request 240
            // bytes.
            _Ptr = @new(_Count*0x18);
            // An allocation failure takes the same path as an oversize count: aiuw is called, then
            // null is returned.
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (API_DDU.Point*)_Ptr;
    }
    static unsafe void FreePointArray (std.PointAllocator* a, API_DDU.Point* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.PointAllocatorBase* ReturnPointAllocatorBaseRef (std.PointAllocatorBase* a, std.PointAllocatorBase* _Al) {return a;}
    static unsafe Eigen.IndexBase* ReturnIndexBase (Eigen.IndexBase* a) {return a;}
    static Int64 FixedFourValue () {
        return 4;
    }
    static Int64 FixedFourSize () {
        return 4;
    }
    static unsafe double* GetScalarData (Eigen.ScalarData* a) {return (double*)a;}
    static unsafe Eigen.StorageHelper* ReturnStorageHelper (Eigen.StorageHelper* a) {
        return a;
    }
    static unsafe Eigen.FixedStorage* ReturnFixedStorage (Eigen.FixedStorage* a) {
        return a;
    }
    static unsafe Eigen.FixedStorage* InitFixedStorage (Eigen.FixedStorage* a, Int64 A_0, Int64 A_1, Int64 A_2) {
        return a;
    }
    static Int64 FixedThreeValue () {
        return 3;
    }
    static Int64 FixedOneValue () {
        return 1;
    }
    static unsafe std.DoubleIteratorAlt* CopyDoubleVectorToAlt (std.DoubleVector* a, std.DoubleIteratorAlt* b) {
        (*(double**)(b+0x0))=(*(double**)(a+0x0));
        return b;
    }
    /// <summary>
    /// The ceiling for 8-byte elements is UInt64.MaxValue divided by 8 and rounded down, so count*8
    /// cannot wrap.
    /// </summary>
    static unsafe UInt64 DoubleVectorMaxSize (std.DoubleVector* a) {return 2305843009213693951L;}
    static unsafe std.DoubleAllocatorRef* ReturnDoubleAllocatorRefSelf (std.DoubleAllocatorRef* a) {return a;}
    static unsafe std.DoubleAllocatorRef* AssignDoubleAllocatorRef (std.DoubleAllocatorRef* a, std.DoubleAllocator* _Right) {return a;}
    static unsafe double* AllocateDoubleArray (std.DoubleAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            // The comparison comes before the multiplication on purpose: checking count*8 after it
            // had wrapped could let a huge count through as a small byte size.
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (double*)_Ptr;
    }
    static unsafe void FreeDoubleArray (std.DoubleAllocatorRef* a, double* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.DoubleAllocator* ReturnDoubleAllocatorAlt (std.DoubleAllocator* a, std.DoubleAllocator* _Al) {return a;}
    static unsafe UInt64 PointerVectorMaxSize (std.PointerVector* a) {return 2305843009213693951L;}
    static unsafe void InitPointerRangeFill (std.PointerVector* a, void** _First, void** _Last) {}
    static unsafe std.PointerAllocatorRef* ReturnPointerAllocatorRefSelf (std.PointerAllocatorRef* a) {return a;}
    static unsafe std.PointerAllocatorRef* AssignPointerAllocatorRef (std.PointerAllocatorRef* a, std.PointerAllocator* _Right) {return a;}
    /// <summary>
    /// Each slot is one 8-byte pointer, so the bounds and failure handling are the same as in the
    /// double allocator.
    /// </summary>
    static unsafe void** AllocatePointerArray (std.PointerAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (void**)_Ptr;
    }
    static unsafe void FreePointerArray (std.PointerAllocatorRef* a, void** _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.PointerAllocator* ReturnPointerAllocatorAlt (std.PointerAllocator* a, std.PointerAllocator* _Al) {return a;}
    static unsafe UInt64 Vector3dVectorMaxSize (std.Vector3dVector* a) {return 2305843009213693951L;}
    static unsafe std.Vector3dAllocatorRef* ReturnVector3dAllocatorRef (std.Vector3dAllocatorRef* a) {return a;}
    static unsafe void FreeVector3dArray (std.Vector3dAllocatorRef* a, alverex.Vector3dData** _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    /// <summary>
    /// Four-byte ints allow twice the count of the 8-byte vectors: UInt64.MaxValue divided by 4,
    /// rounded down.
    /// </summary>
    static unsafe UInt64 IntVectorMaxSize (std.MapNode* a) {return 4611686018427387903L;}
    static unsafe void InitIntRange (std.MapNode* a, int* _First, int* _Last) {}
    static unsafe std.IntAllocatorRef* ReturnIntAllocatorRefSelf (std.IntAllocatorRef* a) {return a;}
    static unsafe std.IntAllocatorRef* AssignIntAllocatorRef (std.IntAllocatorRef* a, std.IntAllocator* _Right) {return a;}
    /// <summary>
    /// Same pattern with a 4-byte stride. For example, 100 ints request 400 bytes, and a count
    /// above 4611686018427387903 calls aiuw and returns null.
    /// </summary>
    static unsafe int* AllocateIntArray (std.IntAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (4611686018427387903L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x4);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (int*)_Ptr;
    }
    static unsafe void FreeIntArray (std.IntAllocatorRef* a, int* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.IntAllocator* ReturnIntAllocatorAlt (std.IntAllocator* a, std.IntAllocator* _Al) {return a;}
    static unsafe Eigen.SolverBase* ReturnSolverBase (Eigen.SolverBase* a) {return a;}
    static unsafe Eigen.ShapeInfo* CastToMatrixBaseFromReadOnly (Eigen.ReadOnlyBase* a) {return (Eigen.ShapeInfo*)a;}
    static unsafe double* ReadDoubleStorage (Eigen.DoubleStorage* a) {return (double*)(*(Int64*)(a+0x0));}
    static void NoOpF () {
    }
    static void NoOpG () {
    }
    static Int64 ThreeValue () {
        return 3;
    }
    static Int64 ThreeSize () {
        return 3;
    }
    static unsafe double* GetLinearData (Eigen.ScalarHolder* a) {return (double*)a;}
    static unsafe std.DoubleVectorAllocatorRef* ReturnDoubleVectorAllocatorRef (std.DoubleVectorTraits* a, std.DoubleVectorAllocatorRef* b) {return b;}
    static unsafe void FreeDoubleVectorArray (std.DoubleVectorAllocatorRef* a, std.DoubleVector* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    /// <summary>
    /// Fa elements are Eigen.Vector3 values of 0x18 bytes, the same size as Points, so the ceiling
    /// matches PointVectorMaxSize.
    /// </summary>
    static unsafe UInt64 FaVectorMaxSize (std.FaVector* a) {return 768614336404564650L;}
    static unsafe void InitFaRangeFill (std.FaVector* a, Eigen.Vector3* _First, Eigen.Vector3* _Last) {}
    static unsafe std.FaAllocatorRef* ReturnFaAllocatorRefSelf (std.FaAllocatorRef* a) {return a;}
    static unsafe std.FaAllocatorRef* AssignFaAllocatorRef (std.FaAllocatorRef* a, std.FaAllocator* _Right) {return a;}
    static unsafe Eigen.Vector3* AllocateFaArray (std.FaAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (768614336404564650L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x18);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (Eigen.Vector3*)_Ptr;
    }
    static unsafe void FreeFaArray (std.FaAllocatorRef* a, Eigen.Vector3* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.FaAllocator* ReturnFaAllocatorAlt (std.FaAllocator* a, std.FaAllocator* _Al) {return a;}
    static unsafe UInt64 IbVectorMaxSize (std.IbVector* a) {return 2305843009213693951L;}
    static unsafe void InitIbRangeFill (std.IbVector* a, std.IbElement* _First, std.IbElement* _Last) {}
    static unsafe std.IbAllocatorRef* ReturnIbAllocatorRefSelf (std.IbAllocatorRef* a) {return a;}
    static unsafe std.IbAllocatorRef* AssignIbAllocatorRef (std.IbAllocatorRef* a, std.IbAllocator* _Right) {return a;}
    /// <summary>
    /// Ib elements take 8 bytes each; the same bound keeps _Count*8 within 64 bits.
    /// </summary>
    static unsafe std.IbElement* AllocateIbArray (std.IbAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (std.IbElement*)_Ptr;
    }
    static unsafe void FreeIbArray (std.IbAllocatorRef* a, std.IbElement* _Ptr, UInt64 _Count) {delete((void*)_Ptr);}
    static unsafe std.IbAllocator* ReturnIbAllocatorAlt (std.IbAllocator* a, std.IbAllocator* _Al) {return a;}
    /// <summary>
    /// Builds an iterator from a raw element pointer. _Pvector is accepted but never read, because
    /// the iterator holds only the address.
    /// </summary>
    static unsafe std.PointIterator* InitPointIteratorFromPointer (std.PointIterator* a, API_DDU.Point* _Parg, std._Container_base0* _Pvector) {
        (*(API_DDU.Point**)(a+0x0))=_Parg;
        return a;
    }
    static unsafe std.DoubleIterator* InitDoubleIteratorFromPointer (std.DoubleIterator* a, double* _Parg, std._Container_base0* _Pvector) {
        (*(double**)(a+0x0))=_Parg;
        return a;
    }
    static unsafe std.PointerIterator* InitPointerIteratorFromPointer (std.PointerIterator* a, void** _Parg, std._Container_base0* _Pvector) {
        (*(void***)(a+0x0))=_Parg;
        return a;
    }
    static unsafe std.IntIterator* InitIntIteratorFromPointer (std.IntIterator* a, int* _Parg, std._Container_base0* _Pvector) {
        (*(int**)(a+0x0))=_Parg;
        return a;
    }
    static unsafe std.FaIterator* InitFaIteratorFromPointer (std.FaIterator* a, Eigen.Vector3* _Parg, std._Container_base0* _Pvector) {
        (*(Eigen.Vector3**)(a+0x0))=_Parg;
        return a;
    }
    static unsafe std.IbConstIterator* InitIbConstIteratorFromPointer (std.IbConstIterator* a, std.IbElement* _Parg, std._Container_base0* _Pvector) {
        (*(std.IbElement**)(a+0x0))=_Parg;
        return a;
    }
    static unsafe std.IbIterator* InitIbIteratorFromPointer (std.IbIterator* a, std.IbElement* _Parg, std._Container_base0* _Pvector) {
        (*(std.IbElement**)(a+0x0))=_Parg;
        return a;
    }
    /// <summary>
    /// One less than UInt64.MaxValue, returned whatever string is passed in.
    /// </summary>
    static unsafe UInt64 DxMaxSize (std.StdString* a) {return 18446744073709551614L;}
    static unsafe std.StringIterator* ReturnIcAllocatorAlt (std.StringIterator* a, std.StringIterator* b) {return b;}
    static unsafe std.StringIterator* AssignIcAllocator (std.StringIterator* a, std.StringIterator* A_0) {return a;}
    static unsafe void FreeIcBytes (std.StringIterator* a, sbyte* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    static unsafe std.IpHandle* AssignIpHandle (std.IpHandle* a, std.IpHandle* A_0) {return a;}
    static unsafe Eigen.MjBase* ReturnMjBase (Eigen.MjBase* a) {return a;}
    static unsafe Eigen.@internal.MkBase* ReturnMkBase (Eigen.@internal.MkBase* a) {return a;}
    static unsafe std.PointAllocatorBase* ConvertPointAllocatorBase (std.PointAllocatorBase* a, std.PointAllocatorBase* b) {return b;}
    static unsafe std.PointAllocatorBase* AssignPointAllocatorBase (std.PointAllocatorBase* a, std.PointAllocatorBase* A_0) {return a;}
    static unsafe void FreePointAllocatorArray (std.PointAllocatorBase* a, API_DDU.Point* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    /// <summary>
    /// Duplicates the AllocatePointArray logic on the base allocator type. If one changes, the
    /// bound, stride and failure handling should stay the same in both.
    /// </summary>
    static unsafe API_DDU.Point* AllocatePointAllocatorArray (std.PointAllocatorBase* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (768614336404564650L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x18);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (API_DDU.Point*)_Ptr;
    }
    static unsafe UInt64 PointAllocatorMaxSize (std.PointAllocator* a) {return 768614336404564650L;}
    static unsafe Eigen.Count4Info* ReturnMlBase (Eigen.Count4Info* a) {return a;}
    static unsafe Eigen.@internal.MmBase* ReturnMmBase (Eigen.@internal.MmBase* a) {return a;}
    static unsafe Eigen.MnBase* ReturnMnBase (Eigen.MnBase* a) {return a;}
    static unsafe Eigen.@internal.MoBase* ReturnMoBase (Eigen.@internal.MoBase* a) {return a;}
    static unsafe std.DoubleAllocator* ConvertDoubleAllocator (std.DoubleAllocator* a, std.DoubleAllocator* b) {return b;}
    static unsafe std.DoubleAllocator* AssignDoubleAllocator (std.DoubleAllocator* a, std.DoubleAllocator* A_0) {return a;}
    static unsafe void FreeDoubleAllocatorArray (std.DoubleAllocator* a, double* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    /// <summary>
    /// Same steps as AllocateDoubleArray. A zero count gives null without an allocation.
    /// </summary>
    static unsafe double* AllocateDoubleAllocatorArray (std.DoubleAllocator* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (double*)_Ptr;
    }
    static unsafe UInt64 DoubleAllocatorMaxSize (std.DoubleAllocatorRef* a) {return 2305843009213693951L;}
    static unsafe std.PointerAllocator* ConvertPointerAllocator (std.PointerAllocator* a, std.PointerAllocator* b) {return b;}
    static unsafe std.PointerAllocator* AssignPointerAllocator (std.PointerAllocator* a, std.PointerAllocator* A_0) {return a;}
    static unsafe void FreePointerAllocatorArray (std.PointerAllocator* a, void** _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    static unsafe void** AllocatePointerAllocatorArray (std.PointerAllocator* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (void**)_Ptr;
    }
    static unsafe UInt64 PointerAllocatorMaxSize (std.PointerAllocatorRef* a) {return 2305843009213693951L;}
    static unsafe void FreeVector3dAllocatorArray (std.Vector3dAllocator* a, alverex.Vector3dData** _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    static unsafe alverex.Vector3dData** AllocateVector3dAllocatorArray (std.Vector3dAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (alverex.Vector3dData**)_Ptr;
    }
    static unsafe UInt64 Vector3dAllocatorMaxSize (std.Vector3dAllocatorRef* a) {return 2305843009213693951L;}
    static unsafe std.IntAllocator* ConvertIntAllocator (std.IntAllocator* a, std.IntAllocator* b) {return b;}
    static unsafe std.IntAllocator* AssignIntAllocator (std.IntAllocator* a, std.IntAllocator* A_0) {return a;}
    static unsafe void FreeIntAllocatorArray (std.IntAllocator* a, int* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    /// <summary>
    /// Same as AllocateIntArray: 4-byte elements, a ceiling of 4611686018427387903, and null on
    /// zero count or failure.
    /// </summary>
    static unsafe int* AllocateIntAllocatorArray (std.IntAllocator* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (4611686018427387903L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x4);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (int*)_Ptr;
    }
    static unsafe UInt64 IntAllocatorMaxSize (std.IntAllocatorRef* a) {return 4611686018427387903L;}
    static unsafe Eigen.MpBase* ReturnMpBase (Eigen.MpBase* a) {return a;}
    static unsafe Eigen.MqBase* ReturnMqBase (Eigen.MqBase* a) {return a;}
    static void NoOpH () {
    }
    static unsafe Eigen.MrBase* ReturnMrBase (Eigen.MrBase* a) {return a;}
    /// <summary>
    /// The outer list holds 24-byte vector headers, so its ceiling matches the other 24-byte
    /// element types.
    /// </summary>
    static unsafe UInt64 DoubleVectorListMaxSize (std.DoubleVectorList* a) {return 768614336404564650L;}
    static unsafe void FreeDoubleVectorAllocatorArray (std.DoubleVectorAllocator* a, std.DoubleVector* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    static unsafe std.DoubleVectorAllocatorRef* ReturnDoubleVectorAllocatorSelf (std.DoubleVectorAllocatorRef* a) {return a;}
    /// <summary>
    /// Allocates raw space for vector headers only; nothing here initializes them. For example, 2
    /// headers take 48 bytes.
    /// </summary>
    static unsafe std.DoubleVector* AllocateDoubleVectorArray (std.DoubleVectorAllocatorRef* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (768614336404564650L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x18);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (std.DoubleVector*)_Ptr;
    }
    static unsafe std.FaAllocator* ConvertFaAllocator (std.FaAllocator* a, std.FaAllocator* b) {return b;}
    static unsafe std.FaAllocator* AssignFaAllocator (std.FaAllocator* a, std.FaAllocator* A_0) {return a;}
    static unsafe void FreeFaAllocatorArray (std.FaAllocator* a, Eigen.Vector3* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    /// <summary>
    /// Same pattern as AllocateFaArray: a 24-byte stride and the 768614336404564650 ceiling.
    /// </summary>
    static unsafe Eigen.Vector3* AllocateFaAllocatorArray (std.FaAllocator* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (768614336404564650L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x18);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (Eigen.Vector3*)_Ptr;
    }
    static unsafe UInt64 FaAllocatorMaxSize (std.FaAllocatorRef* a) {return 768614336404564650L;}
    static unsafe std.IbAllocator* ConvertIbAllocator (std.IbAllocator* a, std.IbAllocator* b) {return b;}
    static unsafe std.IbAllocator* AssignIbAllocator (std.IbAllocator* a, std.IbAllocator* A_0) {return a;}
    static unsafe void FreeIbAllocatorArray (std.IbAllocator* a, std.IbElement* _Ptr, UInt64 __unnamed001) {delete((void*)_Ptr);}
    /// <summary>
    /// Same pattern as AllocateIbArray: an 8-byte stride and the 2305843009213693951 ceiling.
    /// </summary>
    static unsafe std.IbElement* AllocateIbAllocatorArray (std.IbAllocator* a, UInt64 _Count) {
        void* _Ptr = null;
        if (_Count!=0) {
            if (2305843009213693951L<_Count) {aiuw(); return null;}
            _Ptr = @new(_Count*0x8);
            if (_Ptr==null) {aiuw(); return null;}
        }
        return (std.IbElement*)_Ptr;
    }
    static unsafe UInt64 IbAllocatorRefMaxSize (std.IbAllocatorRef* a) {return 2305843009213693951L;}
    /// <summary>
    /// Iterators are equal when their stored element addresses match. Neither the values pointed to
    /// nor the owning vector is compared.
    /// </summary>
    static unsafe bool IsEqualDoubleIterator (std.DoubleIterator* a, std.DoubleIterator* _Right) {return (IntPtr)(*(double**)(a+0x0))==(IntPtr)(*(double**)(_Right+0x0)) ? true : false;}
    /// <summary>
    /// The exact logical inverse of IsEqualDoubleIterator, so the two never disagree for the same
    /// pair.
    /// </summary>
    static unsafe bool IsNotEqualDoubleIterator (std.DoubleIterator* a, std.DoubleIterator* _Right) {
        return !((IntPtr)(*(double**)(a+0x0))==(IntPtr)(*(double**)(_Right+0x0)))   ? true : false;
    }
    /// <summary>
    /// Same as InitPointIteratorFromPointer but for the alternate iterator type; the container
    /// argument is again ignored.
    /// </summary>
    static unsafe std.PointIteratorAlt* InitPointIteratorAltFromPointer (std.PointIteratorAlt* a, API_DDU.Point* _Parg, std._Container_base0* _Pvector) {
        (*(API_DDU.Point**)(a+0x0))=_Parg;
        return a;
    }
    /// <summary>
    /// Stores only _Parg. The alternate double iterator therefore matches CopyDoubleVectorToAlt
    /// when both point at the same element.
    /// </summary>
    static unsafe std.DoubleIteratorAlt* InitDoubleIteratorAltFromPointer (std.DoubleIteratorAlt* a, double* _Parg, std._Container_base0* _Pvector) {
        (*(double**)(a+0x0))=_Parg;
        return a;
    }
}
