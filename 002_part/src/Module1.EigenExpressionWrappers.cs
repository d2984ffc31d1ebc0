/*
 * Unsafe helpers over raw native memory, all in one partial class. Fixed-position block copies
 * call aisf at set index pairs. Size and stride accessors return constants. Pass-through functions
 * hand back their argument under a new pointer type, and binder/evaluator pairs store an
 * expression address in the first 8 bytes of a holder and later read it back. Allocator-style
 * construct and destroy helpers check for null and clean up when construction throws, and size
 * guards call uwz when a multiplication would overflow. Each Bind* call must come before the
 * matching Evaluate*Into or Get* call that reads the stored address.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Makes four aisf calls with (inner, outer) pairs (0,2), (2,2), (0,3) and (2,3). The argument
    /// after dst is the inner index, the same order CopyBlockAt uses. CopyUpperBlocksFrom,
    /// CopyLowerBlocksFrom and CopyLowerRightBlock run the last three, two and one of these calls.
    /// </summary>
    internal static unsafe void CopyBlocksFrom(Eigen.Size4Info* dst, Eigen.Size4Info* src)
    {
        aisf((Eigen.ho*)dst, 0L, 2L, (Eigen.Count4Info*)src);
        aisf((Eigen.ho*)dst, 2L, 2L, (Eigen.Count4Info*)src);
        aisf((Eigen.ho*)dst, 0L, 3L, (Eigen.Count4Info*)src);
        aisf((Eigen.ho*)dst, 2L, 3L, (Eigen.Count4Info*)src);
    }

    /// <summary>
    /// Reinterprets the object address as the address of its first double, so the coefficient
    /// storage must start at offset zero of a.
    /// </summary>
    internal static unsafe double* GetDataPointer(Eigen.jj* a)
    {
        return (double*)a;
    }

    /// <summary>
    /// Always returns 2 and never reads a; several accessors below follow the same pattern with
    /// other fixed values.
    /// </summary>
    internal static unsafe long GetSizeTwo(Eigen.vq* a)
    {
        return 2L;
    }

    /// <summary>
    /// Hands the same address, reinterpreted, to xee and returns its result unchanged.
    /// </summary>
    internal static unsafe long GetOuterStrideOfView(Eigen.adz* a)
    {
        return xee((Eigen.@internal.wc*)a);
    }

    /// <summary>
    /// The body is empty, so calling this has no effect on a or its memory.
    /// </summary>
    internal static unsafe void DisposeScaledVector(Eigen.Record16Item090* a)
    {
    }

    /// <summary>
    /// Returns the pointer it was given, so a caller gets the same address back under this type;
    /// the As* helpers below that take and return one type work the same way.
    /// </summary>
    internal static unsafe Eigen.aeg* AsScaledVector(Eigen.aeg* a)
    {
        return a;
    }

    /// <summary>
    /// v is ignored; only a is returned.
    /// </summary>
    internal static unsafe Eigen.@internal.aeh* AsScaledConstant(Eigen.@internal.aeh* a, long v)
    {
        return a;
    }

    internal static unsafe void DisposeScaledConstant(Eigen.aeb* a)
    {
    }

    internal static unsafe Eigen.aei* AsScaledView(Eigen.aei* a)
    {
        return a;
    }

    internal static unsafe Eigen.aej* AsScaledViewCopy(Eigen.aej* a)
    {
        return a;
    }

    internal static unsafe void DisposeScaledTranspose(Eigen.Record24Item021* a)
    {
    }

    internal static unsafe Eigen.aek* AsMappedVector(Eigen.aek* a)
    {
        return a;
    }

    internal static unsafe void DisposeScaledDoubleTranspose(Eigen.Record24Item017* a)
    {
    }

    internal static unsafe Eigen.ael* AsScaledMatrix(Eigen.ael* a)
    {
        return a;
    }

    /// <summary>
    /// The functor pointer a is never read; the result is the product of the two pointed-to
    /// doubles, for example 1.5 and 4 give 6.
    /// </summary>
    internal static unsafe double MultiplyScalars(Eigen.@internal.aem* a, double* x, double* y)
    {
        return *x * *y;
    }

    /// <summary>
    /// Runs three of CopyBlocksFrom's four calls, skipping the (0,2) pair.
    /// </summary>
    internal static unsafe void CopyUpperBlocksFrom(Eigen.Size4Info* dst, Eigen.Size4Info* src)
    {
        aisf((Eigen.ho*)dst, 2L, 2L, (Eigen.Count4Info*)src);
        aisf((Eigen.ho*)dst, 0L, 3L, (Eigen.Count4Info*)src);
        aisf((Eigen.ho*)dst, 2L, 3L, (Eigen.Count4Info*)src);
    }

    internal static unsafe long GetInnerStrideTwo(Eigen.aay* a)
    {
        return 2L;
    }

    internal static unsafe long GetOuterStrideTwo(Eigen.aay* a)
    {
        return 2L;
    }

    /// <summary>
    /// Returns 4, while the two accessors above return 2; none of them reads a.
    /// </summary>
    internal static unsafe long GetStrideFour(Eigen.aay* a)
    {
        return 4L;
    }

    internal static unsafe Eigen.aeo* AsInnerStride(Eigen.aeo* a)
    {
        return a;
    }

    internal static unsafe Eigen.aep* AsConstantVector(Eigen.aep* a)
    {
        return a;
    }

    internal static unsafe Eigen.aeq* AsConstantVectorCopy(Eigen.aeq* a)
    {
        return a;
    }

    internal static unsafe Eigen.aer* AsInnerStrideCopy(Eigen.aer* a)
    {
        return a;
    }

    /// <summary>
    /// Runs only the two calls with outer index 3, at inner 0 and then inner 2.
    /// </summary>
    internal static unsafe void CopyLowerBlocksFrom(Eigen.Size4Info* dst, Eigen.Size4Info* src)
    {
        aisf((Eigen.ho*)dst, 0L, 3L, (Eigen.Count4Info*)src);
        aisf((Eigen.ho*)dst, 2L, 3L, (Eigen.Count4Info*)src);
    }

    /// <summary>
    /// Runs only the (2,3) call, the last call made by every other fixed block copier.
    /// </summary>
    internal static unsafe void CopyLowerRightBlock(Eigen.Size4Info* dst, Eigen.Size4Info* src)
    {
        aisf((Eigen.ho*)dst, 2L, 3L, (Eigen.Count4Info*)src);
    }

    /// <summary>
    /// Empty body: the case of this copy family where no block is copied.
    /// </summary>
    internal static unsafe void NoOpFixedBlocks(Eigen.Size4Info* dst, Eigen.Size4Info* src)
    {
    }

    /// <summary>
    /// Calls aitf at (0,0) and then at (2,0) with the same source. It returns a reinterpreted as
    /// hk*, so the result aliases the input.
    /// </summary>
    internal static unsafe Eigen.hk* AssignFromMatrixColumns(Eigen.ix* a, Eigen.mj* other)
    {
        aitf((Eigen.hl*)a, 0L, 0L, other);
        aitf((Eigen.hl*)a, 2L, 0L, other);
        return (Eigen.hk*)a;
    }

    /// <summary>
    /// Empty: a plain double has no teardown step.
    /// </summary>
    internal static unsafe void DestroyDouble(std.jm* a, double* _Ptr)
    {
    }

    /// <summary>
    /// Copies the 8-byte pointer value from _V0 into the slot only when _Ptr is non-null. With a
    /// null destination nothing is read or written, and the allocator a is never used.
    /// </summary>
    internal static unsafe void ConstructPointer(std.jr* a, void** _Ptr, void** _V0)
    {
        if (_Ptr != null)
        {
            *(long*)_Ptr = *(long*)_V0;
        }
    }

    /// <summary>
    /// Empty: a stored pointer value needs no teardown.
    /// </summary>
    internal static unsafe void DestroyPointer(std.jr* a, void** _Ptr)
    {
    }

    /// <summary>
    /// The int form of ConstructPointer: it copies 4 bytes, and only when _Ptr is non-null.
    /// </summary>
    internal static unsafe void ConstructInt(std.kb* a, int* _Ptr, int* _V0)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_V0;
        }
    }

    internal static unsafe void DestroyInt(std.kb* a, int* _Ptr)
    {
    }

    /// <summary>
    /// Teardown is done by aisi, called with a flag of 0u; the allocator argument is not used.
    /// </summary>
    internal static unsafe void DestroyPoint(std.ja* _Al, API_DDU.Point* _Ptr)
    {
        aisi(_Ptr, 0u);
    }

    /// <summary>
    /// Same pattern as DestroyPoint, for ck elements through aisj.
    /// </summary>
    internal static unsafe void DestroyElement(std.kh* _Al, std.ck* _Ptr)
    {
        aisj(_Ptr, 0u);
    }

    /// <summary>
    /// Returns the argument as-is, so the caller keeps the same element address.
    /// </summary>
    internal static unsafe std.ck* ForwardElement(std.ck* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Builds the element in place with uym when _Ptr is non-null. constructed becomes true only
    /// after uym returns, so if uym throws, the finally block calls delete on the slot before the
    /// exception leaves. A null _Ptr skips construction but still counts as constructed, so delete
    /// does not run. original always equals _Ptr because _Ptr is never reassigned.
    /// </summary>
    internal static unsafe void ConstructElement(std.kh* _Al, std.ck* _Ptr, std.ck* _V0)
    {
        std.ck* original;
        bool constructed;

        original = _Ptr;
        constructed = false;
        try
        {
            if (_Ptr != null)
            {
                uym(_Ptr, _V0);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)original, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Empty: no teardown is done for fa entries here.
    /// </summary>
    internal static unsafe void DestroyEntry(std.kj* _Al, Eigen.fa* _Ptr)
    {
    }

    /// <summary>
    /// Same guarded construction as ConstructElement, but it copies with alhz into an fa slot.
    /// </summary>
    internal static unsafe void ConstructEntry(std.kl* a, Eigen.fa* _Ptr, Eigen.fa* _V0)
    {
        Eigen.fa* original;
        bool constructed;

        original = _Ptr;
        constructed = false;
        try
        {
            if (_Ptr != null)
            {
                alhz(_Ptr, _V0);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)original, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void DestroyNode(std.ko* _Al, std.ib* _Ptr)
    {
    }

    internal static unsafe API_DDU.Point* ForwardPoint(API_DDU.Point* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Reinterprets a for aisc and returns aisc's double result unchanged.
    /// </summary>
    internal static unsafe double ComputeWithFunctor(Eigen.mz* a, Eigen.@internal.xs* func)
    {
        return aisc((Eigen.fs*)a, func);
    }

    /// <summary>
    /// Writes the address of a into the first 8 bytes of b and returns b. EvaluateProductInto and
    /// EvaluateLinearInto later read that address back as their target, so binding must happen
    /// first.
    /// </summary>
    internal static unsafe Eigen.aex* BindMappedVector(Eigen.aac* a, Eigen.aex* b)
    {
        *(long*)b = (long)a;
        return b;
    }

    /// <summary>
    /// Same store as BindMappedVector, but into an aey holder.
    /// </summary>
    internal static unsafe Eigen.aey* BindMappedScaled(Eigen.aec* a, Eigen.aey* b)
    {
        *(long*)b = (long)a;
        return b;
    }

    /// <summary>
    /// Reads the target pointer from the start of a, as written by BindMappedVector or
    /// BindDenseVector. It passes other and the target to yjh and returns the target, not a.
    /// </summary>
    internal static unsafe Eigen.zz* EvaluateProductInto(Eigen.aex* a, Eigen.afa* other)
    {
        Eigen.zz* target = (Eigen.zz*)*(long*)a;
        yjh((Eigen.yk*)other, target);
        return target;
    }

    /// <summary>
    /// yil takes the source first and the destination second; the destination's address comes back
    /// as ShapeInfo*.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignProduct(Eigen.ls* a, Eigen.sm* other)
    {
        yil((Eigen.rl*)other, a);
        return (Eigen.ShapeInfo*)a;
    }

    /// <summary>
    /// Writes a's address into b's first 8 bytes for EvaluateCoefficientProductInto to read later.
    /// </summary>
    internal static unsafe Eigen.afb* BindConstantVector(Eigen.aai* a, Eigen.afb* b)
    {
        *(long*)b = (long)a;
        return b;
    }

    /// <summary>
    /// Reads the target set by BindConstantVector or BindPlan, evaluates other into it with yji,
    /// and returns that target.
    /// </summary>
    internal static unsafe Eigen.PlanBase* EvaluateCoefficientProductInto(Eigen.afb* a, Eigen.afc* other)
    {
        Eigen.PlanBase* target = (Eigen.PlanBase*)*(long*)a;
        yji((Eigen.ym*)other, target);
        return target;
    }

    /// <summary>
    /// Same flow as EvaluateProductInto, but it evaluates through yjj.
    /// </summary>
    internal static unsafe Eigen.zz* EvaluateLinearInto(Eigen.aex* a, Eigen.aff* other)
    {
        Eigen.zz* target = (Eigen.zz*)*(long*)a;
        yjj((Eigen.yo*)other, target);
        return target;
    }

    /// <summary>
    /// Same shape as AssignProduct, routed through yip.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignSolution(Eigen.ls* a, Eigen.sn* other)
    {
        yip((Eigen.sx*)other, a);
        return (Eigen.ShapeInfo*)a;
    }

    /// <summary>
    /// Same shape as AssignProduct, routed through yiq.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignTransposed(Eigen.ls* a, Eigen.so* other)
    {
        yiq((Eigen.us*)other, a);
        return (Eigen.ShapeInfo*)a;
    }

    internal static unsafe std.ib* ForwardNode(std.ib* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Multiplies the column 0 coefficients of every row, starting from row 0's value. For a column
    /// holding 2, 3, 4 the loop gives 2, then 6, then 24. Row 0 is read before the row count is
    /// checked, so a must have at least one row. GetRows is called again on each pass, and func is
    /// not used.
    /// </summary>
    internal static unsafe double ProductOfAllCoefficients(Eigen.xw* a, Eigen.@internal.tx* func)
    {
        double product = xrq((Eigen.xo*)a, 0L, 0L);
        for (long row = 1L; row < GetRows(a); row++)
        {
            product = xrq((Eigen.xo*)a, row, 0L) * product;
        }
        return product;
    }

    /// <summary>
    /// Empty body; neither argument is touched. The other Release* helpers in this file are empty
    /// in the same way.
    /// </summary>
    internal static unsafe void ReleaseNestedMatrix(Eigen.jf* a, Eigen.AlignmentInfo* _other)
    {
    }

    internal static unsafe void ReleaseNestedVector(Eigen.jh* a, Eigen.ji* _other)
    {
    }

    internal static unsafe void ReleaseProductMatrix(Eigen.jf* a, Eigen.op* other)
    {
    }

    /// <summary>
    /// xwc gets the source first and the destination second; a is returned reinterpreted as
    /// ShapeInfo*.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignInverse(Eigen.ls* a, Eigen.fl* other)
    {
        xwc(other, (Eigen.ShapeInfo*)a);
        return (Eigen.ShapeInfo*)a;
    }

    internal static unsafe void ReleaseProductSlot(Eigen.SlotView* a, Eigen.ou* other)
    {
    }

    /// <summary>
    /// Same as AssignInverse, but the destination is viewed as PairView and filled through xwe.
    /// </summary>
    internal static unsafe Eigen.PairView* AssignInversePair(Eigen.nw* a, Eigen.fl* other)
    {
        xwe(other, (Eigen.PairView*)a);
        return (Eigen.PairView*)a;
    }

    internal static unsafe void ReleaseProductVector(Eigen.jh* a, Eigen.oz* other)
    {
    }

    internal static unsafe void ReleaseTransposedProduct(Eigen.jf* a, Eigen.pa* other)
    {
    }

    internal static unsafe void ReleaseMatrixProduct(Eigen.ix* a, Eigen.pb* other)
    {
    }

    /// <summary>
    /// Guards nbRows * nbCols against overflowing a long. When both are nonzero, nbRows &gt;
    /// long.MaxValue / nbCols means the product would overflow, so uwz is called. A zero dimension
    /// skips the division, which also avoids dividing by zero. For example, with nbCols 4, any
    /// nbRows above 2305843009213693951 trips the check. reserved is never read.
    /// </summary>
    internal static unsafe void ResizeMatrixChecked(Eigen.fe* a, long nbRows, long nbCols, long* reserved)
    {
        bool flag;
        bool flag1;

        if (nbRows == 0 || nbCols == 0)
        {
            flag1 = false;
        }
        else
        {
            flag1 = nbRows > 0x7fffffffffffffffL / nbCols;
        }
        if (flag1)
        {
            uwz();
        }
        // The same test runs a second time with the same inputs, so both checks always agree.
        if (nbRows == 0 || nbCols == 0)
        {
            flag = false;
        }
        else
        {
            flag = nbRows > 0x7fffffffffffffffL / nbCols;
        }
        if (flag)
        {
            uwz();
        }
        // vxd receives the element count nbRows * nbCols, then the two dimensions.
        vxd((Eigen.ht*)a, nbRows * nbCols, nbRows, nbCols);
    }

    /// <summary>
    /// The limit equals 2^61 − 1, so any accepted size multiplied by 8 still fits in a ulong.
    /// Larger sizes lead to uwz.
    /// </summary>
    internal static void CheckByteSizeLimit(ulong size)
    {
        if (size > 0x1fffffffffffffffUL)
        {
            uwz();
        }
    }

    /// <summary>
    /// size is ignored and ptr comes back unadjusted; GetAlignedInts does the same for ints.
    /// </summary>
    internal static unsafe long* GetAlignedLongs(long* ptr, ulong size)
    {
        return ptr;
    }

    /// <summary>
    /// Reads the ShapeInfo pointer held in the first 8 bytes of a, then passes it as the first
    /// argument to xnm with other as the second.
    /// </summary>
    internal static unsafe void AssignFromVector(Eigen.ui* a, Eigen.ls* other)
    {
        xnm((Eigen.ShapeInfo*)*(long*)a, (Eigen.ShapeInfo*)other);
    }

    /// <summary>
    /// The limit equals 2^62 − 1, so any accepted size multiplied by 4 still fits in a ulong.
    /// </summary>
    internal static void CheckElementSizeLimit(ulong size)
    {
        if (size > 0x3fffffffffffffffUL)
        {
            uwz();
        }
    }

    internal static unsafe int* GetAlignedInts(int* ptr, ulong size)
    {
        return ptr;
    }

    internal static unsafe int* ForwardInt(int* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Always 0, whatever m holds.
    /// </summary>
    internal static unsafe long GetInnerOffset(Eigen.ol* m)
    {
        return 0L;
    }

    /// <summary>
    /// The functor is unused; aipl turns the packet into the scalar result.
    /// </summary>
    internal static unsafe double PacketToScalar(Eigen.@internal.xs* functor, __m128d* packet)
    {
        return aipl(packet);
    }

    /// <summary>
    /// Calls xwk once for each row in [start, end), passing the same src each time. Nothing happens
    /// when end &lt;= start.
    /// </summary>
    internal static unsafe void CopyRowRange(Eigen.NativeRecord034* src, Eigen.ua* dst, long start, long end)
    {
        for (long row = start; row < end; row++)
        {
            xwk(dst, row, (Eigen.rx*)src);
        }
    }

    internal static unsafe void NoOpRange(Eigen.ShapeInfo* first, Eigen.ShapeInfo* second, long start, long end)
    {
    }

    /// <summary>
    /// The caller passes outer before inner, but aisf receives inner first; this is the order the
    /// fixed block copiers above rely on.
    /// </summary>
    internal static unsafe void CopyBlockAt(Eigen.ho* a, long outer, long inner, Eigen.Count4Info* other)
    {
        aisf(a, inner, outer, other);
    }

    /// <summary>
    /// Multiplies the two pointed-to doubles, for example 3 and 0.5 give 1.5.
    /// </summary>
    internal static unsafe double MultiplyPointers(double* a, double* b)
    {
        return *a * *b;
    }

    internal static unsafe void ResizeFixedMatrix(Eigen.jf* a, long nbRows, long nbCols)
    {
    }

    /// <summary>
    /// Maps the inner index to the row; with GetColumnIndex below, (outer 3, inner 1) becomes row
    /// 1, column 3.
    /// </summary>
    internal static unsafe long GetRowIndex(Eigen.su* a, long outer, long inner)
    {
        return inner;
    }

    internal static unsafe long GetColumnIndex(Eigen.su* a, long outer, long inner)
    {
        return outer;
    }

    internal static unsafe void ResizeFixedVector(Eigen.jh* a, long nbRows, long nbCols)
    {
    }

    /// <summary>
    /// Reinterprets the same address as ShapeInfo*; nothing is copied.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AsShape(Eigen.hs* a)
    {
        return (Eigen.ShapeInfo*)a;
    }

    internal static unsafe double ReturnOne(Eigen.ShapeInfo* shape)
    {
        return 1d;
    }

    /// <summary>
    /// Reads the shape pointer stored at the start of x, then calls airq on a, and only after that
    /// overwrites a's first 8 bytes with the saved pointer. a is returned.
    /// </summary>
    internal static unsafe Eigen.sb* AttachShape(Eigen.sb* a, Eigen.no* x)
    {
        Eigen.ShapeInfo* shape = (Eigen.ShapeInfo*)*(long*)x;
        airq((Eigen.aar*)a);
        *(long*)a = (long)shape;
        return a;
    }

    internal static unsafe double GetUnitScale(Eigen.no* x)
    {
        return 1d;
    }

    internal static unsafe long GetFixedRowCount(Eigen.sz* a)
    {
        return 4L;
    }

    internal static unsafe Eigen.Size5Info* AsSize5(Eigen.afj* a)
    {
        return (Eigen.Size5Info*)a;
    }

    internal static unsafe long GetRowsFour(Eigen.ta* a)
    {
        return 4L;
    }

    internal static unsafe long GetSizeFour(Eigen.ta* a)
    {
        return 4L;
    }

    /// <summary>
    /// Same guarded construction as ConstructElement, with the source named _Val; delete runs only
    /// if uym throws.
    /// </summary>
    internal static unsafe void ConstructElementCopy(std.kh* a, std.ck* _Ptr, std.ck* _Val)
    {
        std.ck* original;
        bool constructed;

        original = _Ptr;
        constructed = false;
        try
        {
            if (_Ptr != null)
            {
                uym(_Ptr, _Val);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)original, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Plain double division, so a zero *b yields infinity or NaN rather than an exception; c is
    /// unused.
    /// </summary>
    internal static unsafe double DivideCoefficients(Eigen.@internal.pg* c, double* a, double* b)
    {
        return *a / *b;
    }

    internal static void NoOp()
    {
    }

    /// <summary>
    /// Forwards newSize unchanged to wkv after reinterpreting a.
    /// </summary>
    internal static unsafe void ResizeStorage(Eigen.afk* a, int newSize)
    {
        wkv((Eigen.fy*)a, newSize);
    }

    internal static unsafe Eigen.NativeRecord039* AsBaseExpression(Eigen.zf* a)
    {
        return (Eigen.NativeRecord039*)a;
    }

    /// <summary>
    /// Takes the data pointer from the first 8 bytes of a and adds xee(a) * index * 8 bytes. With a
    /// stride of 3 and index 2 that is 48 bytes, the double at position 6.
    /// </summary>
    internal static unsafe double* GetCoefficientPointer(Eigen.afl* a, long index)
    {
        return (double*)(xee((Eigen.@internal.wc*)a) * index * 8L + *(long*)a);
    }

    internal static unsafe Eigen.xp* AsMapBase(Eigen.afm* a)
    {
        return (Eigen.xp*)a;
    }

    /// <summary>
    /// Size comes from xol on the same address; the column count below is fixed at 1.
    /// </summary>
    internal static unsafe long GetMapSize(Eigen.afm* a)
    {
        return xol((Eigen.xp*)a);
    }

    internal static unsafe long GetMapColumns(Eigen.afm* a)
    {
        return 1L;
    }

    internal static unsafe long GetExpressionRows(Eigen.@internal.acv* a)
    {
        return 2L;
    }

    /// <summary>
    /// Steps 16 bytes per index from the stored base, so index 2 lands 32 bytes in, at double
    /// position 4.
    /// </summary>
    internal static unsafe double* GetPairPointer(Eigen.Record16Item091* a, long index)
    {
        return (double*)(index * 16L + *(long*)a);
    }

    internal static unsafe long GetStridedRows(Eigen.afn* a)
    {
        return 2L;
    }

    internal static unsafe Eigen.zz* AsDenseVector(Eigen.acd* a)
    {
        return (Eigen.zz*)a;
    }

    internal static unsafe Eigen.NativeRecord001* AsConstantRecord(Eigen.afq* a)
    {
        return (Eigen.NativeRecord001*)a;
    }

    internal static unsafe Eigen.NativeRecord001* AsConstantRecordBase(Eigen.afq* a)
    {
        return (Eigen.NativeRecord001*)a;
    }

    /// <summary>
    /// Stores expression in a's first 8 bytes and returns a. EvaluateProductInto and
    /// EvaluateLinearInto read this slot back as their target.
    /// </summary>
    internal static unsafe Eigen.aex* BindDenseVector(Eigen.aex* a, Eigen.zz* expression)
    {
        *(long*)a = (long)expression;
        return a;
    }

    internal static unsafe Eigen.VectorSizer* AsVectorSizer(Eigen.afr* a)
    {
        return (Eigen.VectorSizer*)a;
    }

    internal static unsafe Eigen.ya* AsArrayMap(Eigen.afs* a)
    {
        return (Eigen.ya*)a;
    }

    internal static unsafe Eigen.NativeRecord005* AsCoefficientMap(Eigen.aft* a)
    {
        return (Eigen.NativeRecord005*)a;
    }

    internal static unsafe Eigen.NativeRecord005* AsCoefficientMapBase(Eigen.aft* a)
    {
        return (Eigen.NativeRecord005*)a;
    }

    /// <summary>
    /// Same store as BindDenseVector, into an aey holder.
    /// </summary>
    internal static unsafe Eigen.aey* BindScaledRecord(Eigen.aey* a, Eigen.NativeRecord001* expression)
    {
        *(long*)a = (long)expression;
        return a;
    }

    internal static unsafe Eigen.yb* AsSparseProduct(Eigen.afw* a)
    {
        return (Eigen.yb*)a;
    }

    internal static unsafe Eigen.aae* AsMatrixBase(Eigen.afx* a)
    {
        return (Eigen.aae*)a;
    }

    internal static unsafe Eigen.PlanBase* AsPlanBase(Eigen.acj* a)
    {
        return (Eigen.PlanBase*)a;
    }

    /// <summary>
    /// Stores expression for EvaluateCoefficientProductInto to read back as its target.
    /// </summary>
    internal static unsafe Eigen.afb* BindPlan(Eigen.afb* a, Eigen.PlanBase* expression)
    {
        *(long*)a = (long)expression;
        return a;
    }

    internal static unsafe Eigen.yd* AsConjugateArray(Eigen.afy* a)
    {
        return (Eigen.yd*)a;
    }

    internal static unsafe Eigen.NativeRecord003* AsRotation(Eigen.afz* a)
    {
        return (Eigen.NativeRecord003*)a;
    }

    internal static unsafe Eigen.NativeRecord003* AsRotationBase(Eigen.afz* a)
    {
        return (Eigen.NativeRecord003*)a;
    }

    internal static unsafe Eigen.DiagonalSizer* AsDiagonalSizer(Eigen.agb* a)
    {
        return (Eigen.DiagonalSizer*)a;
    }

    internal static unsafe Eigen.ye* AsTransposedArray(Eigen.agc* a)
    {
        return (Eigen.ye*)a;
    }

    internal static unsafe Eigen.yg* AsTransposedMap(Eigen.agd* a)
    {
        return (Eigen.yg*)a;
    }

    internal static unsafe Eigen.yh* AsTransposedVector(Eigen.agf* a)
    {
        return (Eigen.yh*)a;
    }

    /// <summary>
    /// Same two aitf calls as AssignFromMatrixColumns, with dst returned directly.
    /// </summary>
    internal static unsafe Eigen.hk* AssignMatrixColumns(Eigen.hk* dst, Eigen.hk* other)
    {
        aitf((Eigen.hl*)dst, 0L, 0L, (Eigen.mj*)other);
        aitf((Eigen.hl*)dst, 2L, 0L, (Eigen.mj*)other);
        return dst;
    }

    /// <summary>
    /// Direct-target form of EvaluateProductInto: dst is passed to yjh without reading a stored
    /// pointer.
    /// </summary>
    internal static unsafe Eigen.zz* AssignProductVector(Eigen.zz* dst, Eigen.ya* other)
    {
        yjh((Eigen.yk*)other, dst);
        return dst;
    }

    /// <summary>
    /// Direct-target form of EvaluateCoefficientProductInto, through yji.
    /// </summary>
    internal static unsafe Eigen.PlanBase* AssignPlan(Eigen.PlanBase* dst, Eigen.yd* other)
    {
        yji((Eigen.ym*)other, dst);
        return dst;
    }

    /// <summary>
    /// Direct-target form of EvaluateLinearInto, through yjj.
    /// </summary>
    internal static unsafe Eigen.zz* AssignLinearVector(Eigen.zz* dst, Eigen.yg* other)
    {
        yjj((Eigen.yo*)other, dst);
        return dst;
    }

    /// <summary>
    /// Same running product as ProductOfAllCoefficients, but it takes the xo view and casts back to
    /// xw only for GetRows.
    /// </summary>
    internal static unsafe double ProductOfMatrixCoefficients(Eigen.xo* mat, Eigen.@internal.tx* func)
    {
        double product = xrq(mat, 0L, 0L);
        for (long row = 1L; row < GetRows((Eigen.xw*)mat); row++)
        {
            product = xrq(mat, row, 0L) * product;
        }
        return product;
    }

    internal static unsafe long GetZeroOffset(Eigen.ol* iterator)
    {
        return 0L;
    }

    internal static unsafe void NoOpConjugateProduct(Eigen.lc* a, long first, long second, long third)
    {
    }

    internal static unsafe void NoOpProduct(Eigen.jj* a, long first, long second, long third)
    {
    }

    /// <summary>
    /// Returns the pointer stored in the first 8 bytes of a.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* GetShape(Eigen.no* a)
    {
        return (Eigen.ShapeInfo*)*(long*)a;
    }

    /// <summary>
    /// Uses no stride: index 3 gives 24 bytes past the stored base, the fourth double.
    /// </summary>
    internal static unsafe double* GetElementPointer(Eigen.fv* a, long index)
    {
        return (double*)(index * 8L + *(long*)a);
    }

    internal static unsafe long GetMappedSize(Eigen.ga* a)
    {
        return 4L;
    }

    internal static unsafe long GetMaxRows(Eigen.oc* a)
    {
        return 4L;
    }

    internal static unsafe long GetMaxSize(Eigen.oc* a)
    {
        return 4L;
    }

    internal static unsafe Eigen.fw* AsFixedMap(Eigen.afk* a)
    {
        return (Eigen.fw*)a;
    }

    internal static unsafe Eigen.ahm* AsStackHandler(Eigen.ahm* a)
    {
        return a;
    }

    internal static unsafe double MultiplyCoefficients(Eigen.@internal.tx* c, double* a, double* b)
    {
        return *a * *b;
    }

    internal static unsafe long GetInnerStrideOne(Eigen.Record24Item083* a)
    {
        return 1L;
    }

    /// <summary>
    /// Same stride arithmetic as GetCoefficientPointer: base plus xee(a) * index * 8 bytes.
    /// </summary>
    internal static unsafe double* GetStridedPointer(Eigen.Record24Item031* a, long index)
    {
        return (double*)(xee((Eigen.@internal.wc*)a) * index * 8L + *(long*)a);
    }

    internal static unsafe long GetMapInnerStride(Eigen.xp* a)
    {
        return 1L;
    }

    internal static unsafe Eigen.xp* AsMapBaseCopy(Eigen.afm* a)
    {
        return (Eigen.xp*)a;
    }

    internal static unsafe long GetColumns(Eigen.xw* a)
    {
        return 1L;
    }

    /// <summary>
    /// The row count comes from xai; both product loops call this on every pass.
    /// </summary>
    internal static unsafe long GetRows(Eigen.xw* a)
    {
        return xai((Eigen.xo*)a);
    }

    /// <summary>
    /// outer is ignored and column 0 is always read, matching GetRowFromInner and
    /// GetColumnFromInner below.
    /// </summary>
    internal static unsafe double GetCoefficientByInner(Eigen.ahn* a, long outer, long inner)
    {
        return xrq((Eigen.xo*)a, inner, 0L);
    }

    internal static unsafe Eigen.xz* AsReverseIterator(Eigen.xz* a)
    {
        return a;
    }

    internal static unsafe long GetScaledProductRows(Eigen.aho* a)
    {
        return 2L;
    }

    internal static unsafe long GetStridedColumns(Eigen.afn* a)
    {
        return 1L;
    }

    internal static unsafe long GetStridedSize(Eigen.afn* a)
    {
        return 2L;
    }

    internal static unsafe long GetOuterStrideOne(Eigen.afo* a)
    {
        return 1L;
    }

    internal static unsafe long GetBlockColumns(Eigen.afp* a)
    {
        return 1L;
    }

    internal static unsafe Eigen.afe* AsConstantExpression(Eigen.afe* a)
    {
        return a;
    }

    internal static unsafe Eigen.ahq* AsLinearOp(Eigen.ahr* a)
    {
        return (Eigen.ahq*)a;
    }

    internal static unsafe Eigen.ahs* AsConstantOp(Eigen.ahs* a)
    {
        return a;
    }

    internal static unsafe Eigen.aht* AsAbsOp(Eigen.aht* a)
    {
        return a;
    }

    internal static unsafe Eigen.ahu* AsProductOp(Eigen.ahu* a)
    {
        return a;
    }

    internal static unsafe Eigen.ahv* AsMaxOp(Eigen.ahv* a)
    {
        return a;
    }

    internal static unsafe Eigen.ahw* AsConjugateOp(Eigen.ahw* a)
    {
        return a;
    }

    internal static unsafe Eigen.fm* AsScalarMap(Eigen.qa* a)
    {
        return (Eigen.fm*)a;
    }

    internal static unsafe double* GetEvaluatorData(Eigen.hx* a)
    {
        return (double*)*(long*)a;
    }

    internal static unsafe Eigen.fw* AsEvaluatedMap(Eigen.pz* a)
    {
        return (Eigen.fw*)a;
    }

    internal static unsafe Eigen.pz* AsMapEvaluator(Eigen.afk* a)
    {
        return (Eigen.pz*)a;
    }

    internal static unsafe Eigen.xy* AsVariableIfDynamic(Eigen.xy* a)
    {
        return a;
    }

    internal static unsafe long GetBlockInnerStride(Eigen.zc* a)
    {
        return 1L;
    }

    internal static unsafe long GetDynamicInnerStride(Eigen.zd* a)
    {
        return 1L;
    }

    /// <summary>
    /// Gets 1 through GetUnitSize rather than returning it directly; GetConjugateRows does the
    /// same.
    /// </summary>
    internal static unsafe long GetConjugateColumns(Eigen.aid* a)
    {
        return GetUnitSize((Eigen.@internal.wb*)a);
    }

    internal static unsafe long GetRowFromInner(Eigen.ahn* a, long outer, long inner)
    {
        return inner;
    }

    internal static unsafe long GetColumnFromInner(Eigen.ahn* a, long outer, long inner)
    {
        return 0L;
    }

    /// <summary>
    /// Passes row and column straight to xrq after reinterpreting a.
    /// </summary>
    internal static unsafe double GetCoefficientAt(Eigen.ahn* a, long row, long col)
    {
        return xrq((Eigen.xo*)a, row, col);
    }

    internal static unsafe Eigen.aie* AsNoAlias(Eigen.aie* a)
    {
        return a;
    }

    internal static unsafe long GetRowCountOne(Eigen.Record16Item090* a)
    {
        return 1L;
    }

    internal static unsafe long GetColumnCountTwo(Eigen.Record16Item090* a)
    {
        return 2L;
    }

    internal static unsafe Eigen.NativeRecord043* AsArrayView(Eigen.afn* a)
    {
        return (Eigen.NativeRecord043*)a;
    }

    internal static unsafe long GetBlockStride(Eigen.yw* a)
    {
        return 1L;
    }

    internal static unsafe long GetTransposeRows(Eigen.zh* a)
    {
        return 1L;
    }

    internal static unsafe Eigen.afa* AsProductExpression(Eigen.afa* a)
    {
        return a;
    }

    internal static unsafe Eigen.aif* AsProductBase(Eigen.aif* a)
    {
        return a;
    }

    internal static unsafe Eigen.afc* AsCoefficientProduct(Eigen.afc* a)
    {
        return a;
    }

    internal static unsafe Eigen.aig* AsScaledProduct(Eigen.aig* a)
    {
        return a;
    }

    internal static unsafe Eigen.aih* AsConstantNullary(Eigen.aih* a)
    {
        return a;
    }

    internal static unsafe Eigen.aff* AsLinearExpression(Eigen.aff* a)
    {
        return a;
    }

    internal static unsafe Eigen.aii* AsConjugateImpl(Eigen.aii* a)
    {
        return a;
    }

    internal static unsafe Eigen.aik* AsAssignLoop(Eigen.aik* a)
    {
        return a;
    }

    internal static unsafe Eigen.ail* AsComplexAssignLoop(Eigen.ail* a)
    {
        return a;
    }

    internal static unsafe Eigen.aim* AsAddAssignLoop(Eigen.aim* a)
    {
        return a;
    }

    internal static unsafe Eigen.ain* AsAddAssignLinearLoop(Eigen.ain* a)
    {
        return a;
    }

    internal static unsafe Eigen.aio* AsConstAssignLoop(Eigen.aio* a)
    {
        return a;
    }

    internal static unsafe Eigen.aip* AsVectorizedAssignLoop(Eigen.aip* a)
    {
        return a;
    }

    internal static unsafe long GetSegmentStride(Eigen.tw* a)
    {
        return 1L;
    }

    internal static unsafe Eigen.tw* AsSegment(Eigen.zc* a)
    {
        return (Eigen.tw*)a;
    }

    internal static unsafe long GetBlockSegmentStride(Eigen.tz* a)
    {
        return 1L;
    }

    internal static unsafe Eigen.tz* AsBlockSegment(Eigen.zd* a)
    {
        return (Eigen.tz*)a;
    }

    internal static unsafe long GetConjugateRows(Eigen.aid* a)
    {
        return GetUnitSize((Eigen.@internal.wb*)a);
    }

    /// <summary>
    /// An __m128d holds two 64-bit doubles, so 2 coefficients fit in one packet.
    /// </summary>
    internal static long GetPacketSize()
    {
        return 2L;
    }

    internal static unsafe Eigen.aiu* AsTransposeEvaluator(Eigen.aiu* a)
    {
        return a;
    }

    internal static unsafe Eigen.aiv* AsEvalExpression(Eigen.aiv* a)
    {
        return a;
    }

    internal static unsafe Eigen.aiw* AsConjugateEvaluator(Eigen.aiw* a)
    {
        return a;
    }

    internal static unsafe Eigen.aix* AsConjugateMapEvaluator(Eigen.aix* a)
    {
        return a;
    }

    internal static unsafe Eigen.aiy* AsConstConjugateMapEvaluator(Eigen.aiy* a)
    {
        return a;
    }

    internal static unsafe Eigen.aiz* AsAssignmentEvaluator(Eigen.aiz* a)
    {
        return a;
    }

    internal static unsafe Eigen.ajb* AsRowVector(Eigen.ajb* a)
    {
        return a;
    }

    internal static unsafe void NoOpDecompose(Eigen.hk* matrix, Eigen.oh* decomposition)
    {
    }

    /// <summary>
    /// Always 1, whatever a holds.
    /// </summary>
    internal static unsafe long GetUnitSize(Eigen.@internal.wb* a)
    {
        return 1L;
    }

    internal static unsafe long GetZeroRows(Eigen.xo* a)
    {
        return 0L;
    }

    internal static unsafe long GetZeroColumns(Eigen.xo* a)
    {
        return 0L;
    }

    internal static unsafe void NoOpHouseholder(Eigen.fa* decomposition, Eigen.ny* sequence)
    {
    }

    internal static unsafe void DisposeDecomposition(Eigen.ajg* a)
    {
    }

    internal static unsafe Eigen.agm* AsPlainVector(Eigen.agm* a)
    {
        return a;
    }

    internal static unsafe Eigen.ajm* AsTransposedDynamic(Eigen.ajm* a)
    {
        return a;
    }

    internal static unsafe void NoOpAssignVector(Eigen.Size4Info* target, Eigen.nn* source)
    {
    }

    internal static unsafe void NoOpAssignSparse(Eigen.Size4Info* target, Eigen.nm* source)
    {
    }

    /// <summary>
    /// Returns yhn's result, which is not necessarily a.
    /// </summary>
    internal static unsafe Eigen.ft* ApplyHouseholder(Eigen.ft* a, Eigen.afk* tr)
    {
        return yhn((Eigen.sx*)a, tr);
    }

    internal static unsafe void DestroyDoubleValue(std.jk* _Al, double* _Ptr)
    {
    }

    internal static unsafe void** ForwardPointer(void** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same null-guarded 8-byte copy as ConstructPointer, with a different allocator type that is
    /// also unused.
    /// </summary>
    internal static unsafe void ConstructPointerValue(std.jp* _Al, void** _Ptr, void** _V0)
    {
        if (_Ptr != null)
        {
            *(long*)_Ptr = *(long*)_V0;
        }
    }

    internal static unsafe void DestroyPointerValue(std.jp* _Al, void** _Ptr)
    {
    }

    internal static unsafe int* ForwardIntValue(int* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same null-guarded 4-byte copy as ConstructInt.
    /// </summary>
    internal static unsafe void ConstructIntValue(std.jz* _Al, int* _Ptr, int* _V0)
    {
        if (_Ptr != null)
        {
            *_Ptr = *_V0;
        }
    }

    internal static unsafe void DestroyIntValue(std.jz* _Al, int* _Ptr)
    {
    }

    /// <summary>
    /// Passes a default-valued nonscalar-pointer iterator tag to yht together with the range,
    /// destination and allocator, and returns yht's result.
    /// </summary>
    internal static unsafe std.ib* CopyIteratorRange(std.cu _First, std.cu _Last, std.ib* _Dest, std.kq* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return yht(_First, _Last, _Dest, _Al, tag);
    }

    internal static unsafe std.ib* ForwardNodeSource(std.ib* _Src)
    {
        return _Src;
    }

    /// <summary>
    /// where is ignored; the tag pointer comes back unchanged.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag* GetNodeIteratorCategory(std.random_access_iterator_tag* a, std.ib** where)
    {
        return a;
    }

    /// <summary>
    /// category is not used; yhv receives the three pointers and two zero arguments.
    /// </summary>
    internal static unsafe void SortPointerRange(std.ib* _First, std.ib* _Mid, std.ib* _Last, std.random_access_iterator_tag category)
    {
        yhv(_First, _Mid, _Last, 0L, 0L);
    }

    /// <summary>
    /// Moves the stored pointer by _Off elements of 8 bytes each, so _Off 3 adds 24 bytes and a
    /// negative _Off moves it back.
    /// </summary>
    internal static unsafe void AdvanceNodes(std.ib** _Where, long _Off)
    {
        *(long*)_Where = *(long*)_Where + _Off * 8L;
    }

    /// <summary>
    /// Point-range form of CopyIteratorRange, delegating to yia.
    /// </summary>
    internal static unsafe API_DDU.Point* CopyPointRange(std.cw _First, std.cw _Last, API_DDU.Point* _Dest, std.jc* _Al)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return yia(_First, _Last, _Dest, _Al, tag);
    }

    internal static unsafe API_DDU.Point* ForwardPointSource(API_DDU.Point* _Src)
    {
        return _Src;
    }

    internal static unsafe std.random_access_iterator_tag* GetPointIteratorCategory(std.random_access_iterator_tag* a, API_DDU.Point** where)
    {
        return a;
    }

    /// <summary>
    /// category is not used; yic receives the three pointers and two zero arguments.
    /// </summary>
    internal static unsafe void SortPointRange(API_DDU.Point* _First, API_DDU.Point* _Mid, API_DDU.Point* _Last, std.random_access_iterator_tag category)
    {
        yic(_First, _Mid, _Last, 0L, 0L);
    }

    /// <summary>
    /// Steps 24 bytes per element, so _Off 2 advances 48 bytes.
    /// </summary>
    internal static unsafe void AdvancePoints(API_DDU.Point** _Where, long _Off)
    {
        *(long*)_Where = *(long*)_Where + _Off * 24L;
    }

    /// <summary>
    /// Same teardown as DestroyPoint, through aisi with 0u.
    /// </summary>
    internal static unsafe void DestroyPointValue(std.ja* a, API_DDU.Point* _Ptr)
    {
        aisi(_Ptr, 0u);
    }

    internal static unsafe API_DDU.Point* ForwardPointValue(API_DDU.Point* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same teardown as DestroyElement, through aisj with 0u.
    /// </summary>
    internal static unsafe void DestroyElementValue(std.kh* a, std.ck* _Ptr)
    {
        aisj(_Ptr, 0u);
    }

    internal static unsafe void DestroyEntryValue(std.kj* a, Eigen.fa* _Ptr)
    {
    }

    internal static unsafe Eigen.fa* ForwardEntry(Eigen.fa* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same guarded construction as ConstructEntry: alhz copies when _Ptr is non-null, and delete
    /// runs only if alhz throws.
    /// </summary>
    internal static unsafe void ConstructEntryValue(std.kj* _Al, Eigen.fa* _Ptr, Eigen.fa* _V0)
    {
        Eigen.fa* original;
        bool constructed;

        original = _Ptr;
        constructed = false;
        try
        {
            if (_Ptr != null)
            {
                alhz(_Ptr, _V0);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)original, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void DestroyNodeValue(std.ko* a, std.ib* _Ptr)
    {
    }

    /// <summary>
    /// Returns 0 without reading x.
    /// </summary>
    internal static unsafe double ReturnZero(double* x)
    {
        return 0d;
    }

    /// <summary>
    /// Same yil call as AssignProduct, with the destination given as ShapeInfo* and cast to ls*.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignFormatted(Eigen.ShapeInfo* dst, Eigen.qh* other)
    {
        yil((Eigen.rl*)other, (Eigen.ls*)dst);
        return dst;
    }

    /// <summary>
    /// Same yip call as AssignSolution, returning dst unchanged.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignSelfAdjoint(Eigen.ShapeInfo* dst, Eigen.ft* other)
    {
        yip((Eigen.sx*)other, (Eigen.ls*)dst);
        return dst;
    }

    /// <summary>
    /// Same yiq call as AssignTransposed, returning dst unchanged.
    /// </summary>
    internal static unsafe Eigen.ShapeInfo* AssignTranspose(Eigen.ShapeInfo* dst, Eigen.qg* other)
    {
        yiq((Eigen.us*)other, (Eigen.ls*)dst);
        return dst;
    }

    /// <summary>
    /// transpose is not used; xyu receives 0, rows, 0, cols and a final 0.
    /// </summary>
    internal static unsafe void ForEachCoefficientByRows(Eigen.@internal.agx* func, long rows, long cols, [MarshalAs(UnmanagedType.U1)] bool transpose)
    {
        xyu(func, 0L, rows, 0L, cols, 0L);
    }

    /// <summary>
    /// Both dimension checks are empty, so any rows and cols pass.
    /// </summary>
    internal static void NoOpCheckRows(long rows, long cols)
    {
    }

    internal static void NoOpCheckColumns(long rows, long cols)
    {
    }

    /// <summary>
    /// Column form of the call above: transpose is unused and xyv receives the same argument
    /// pattern.
    /// </summary>
    internal static unsafe void ForEachCoefficientByColumns(Eigen.@internal.agz* func, long rows, long cols, [MarshalAs(UnmanagedType.U1)] bool transpose)
    {
        xyv(func, 0L, rows, 0L, cols, 0L);
    }

    internal static unsafe void ReleaseNestedProduct(Eigen.jf* a, Eigen.op* _other)
    {
    }

    internal static unsafe void ReleaseNestedSlot(Eigen.SlotView* a, Eigen.ou* _other)
    {
    }

    /// <summary>
    /// Empty, like the other Release* helpers; nothing is freed here.
    /// </summary>
    internal static unsafe void ReleaseNestedVectorProduct(Eigen.jh* a, Eigen.oz* _other)
    {
    }
}
