internal partial class Module1
{
	/// <summary>
	/// Treats the first eight bytes of holder as a 64-bit address and moves it by _Off eight-byte
	/// elements, in place. For example, _Off = 3 adds 24 and _Off = -1 subtracts 8. The same holder
	/// is returned, so calls can be chained.
	/// </summary>
	internal unsafe static std.NodeHolderF* AdvancePointer(std.NodeHolderF* holder, long _Off)
	{
		*(long*)holder += _Off * 8L;
		return holder;
	}

	/// <summary>
	/// Reinterprets the first eight bytes behind _Left as a double, with no conversion.
	/// </summary>
	internal unsafe static double ReadDouble(std.EncodingView* _Left)
	{
		return *(double*)_Left;
	}

	/// <summary>
	/// Calls aixo on target before writing. The matrix address stored into target's first eight
	/// bytes afterwards is therefore the last write there. Target is returned for chaining.
	/// </summary>
	internal unsafe static Eigen.bjw* BindMatrixToBjw(Eigen.qo* matrix, Eigen.bjw* target)
	{
		aixo((Eigen.bmn*)target);
		*(long*)target = (long)matrix;
		return target;
	}

	internal unsafe static Eigen.bii* PassThroughBii(Eigen.bii* value)
	{
		return value;
	}

	/// <summary>
	/// Hands source, viewed as a PairView, to aayr to fill target, then returns target.
	/// </summary>
	internal unsafe static Eigen.bjx* InitBjxFromNw(Eigen.nw* source, Eigen.bjx* target)
	{
		aayr(target, (Eigen.PairView*)source);
		return target;
	}

	internal unsafe static double Determinant3Nw(Eigen.nw* matrix)
	{
		// Reinterprets the matrix as a PairView and delegates to Determinant3, so both give the
		// same value for the same memory.
		return Determinant3((Eigen.PairView*)matrix);
	}

	/// <summary>
	/// Same pattern as BindMatrixToBjw: aixm runs on target first, then target's first eight bytes
	/// receive the matrix address.
	/// </summary>
	internal unsafe static Eigen.bjz* BindMnToBjz(Eigen.mn* matrix, Eigen.bjz* target)
	{
		aixm((Eigen.bml*)target);
		*(long*)target = (long)matrix;
		return target;
	}

	/// <summary>
	/// Returns _Right only when its value is strictly smaller. On a tie _Left wins, and because any
	/// comparison with NaN is false, a NaN on either side also returns _Left. Example: *_Left = 2.0
	/// and *_Right = 2.0 gives _Left.
	/// </summary>
	internal unsafe static double* MinOfDoublePointers(double* _Left, double* _Right)
	{
		double* result;
		if (*_Right < *_Left)
		{
			result = _Right;
		}
		else
		{
			result = _Left;
		}
		return result;
	}

	internal unsafe static Eigen.fa* AssignFaFromBku(Eigen.fa* target, Eigen.bku* other)
	{
		// acmz takes the source first and the target second, the reverse of this method's
		// parameter order. Target is returned.
		acmz((Eigen.@internal.bkt*)other, target);
		return target;
	}

	internal unsafe static Eigen.PairView* PassThroughKg(Eigen.PairView* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void AssignKgFromNw(Eigen.PairView* target, Eigen.nw* other)
	{
		// Forwards to absm with both pointers reinterpreted. Nothing is returned; target receives
		// the result.
		absm((Eigen.qo*)target, (Eigen.SlotView*)other);
	}

	internal unsafe static int* PassThroughIntPointer(int* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies one int from _V0 into _Ptr when _Ptr is non-null; a null _Ptr is skipped silently.
	/// The allocator argument is not read. Any exception in the copy enters the catch block, which
	/// passes the destination to delete only when it is non-null and then rethrows, so the caller
	/// still sees the error.
	/// </summary>
	internal unsafe static void ConstructIntElement(std.kb* allocator, int* _Ptr, int* _V0)
	{
		int* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					*(int*)_Ptr = *(int*)_V0;
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Same body as ConstructIntElement, so callers can use either.
	/// </summary>
	internal unsafe static void ConstructIntElementCopy(std.kb* allocator, int* _Ptr, int* _V0)
	{
		int* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					*(int*)_Ptr = *(int*)_V0;
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	internal unsafe static std.MapNode* PassThroughEntryPointer(std.MapNode* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Like the int version, but the element is built by uzd from _V0. A null _Ptr skips
	/// construction entirely, and the catch block rethrows after the delete call, so failures
	/// propagate.
	/// </summary>
	internal unsafe static void ConstructEntryAt(std.NodeAllocator* allocator, std.MapNode* _Ptr, std.MapNode* _V0)
	{
		std.MapNode* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					uzd(_Ptr, _V0);
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Same body as ConstructEntryAt.
	/// </summary>
	internal unsafe static void ConstructEntryCopyAt(std.NodeAllocator* allocator, std.MapNode* _Ptr, std.MapNode* _V0)
	{
		std.MapNode* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					uzd(_Ptr, _V0);
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Releases the block with free. The size argument is not used.
	/// </summary>
	internal unsafe static void FreeBlock(std.EncodingView* ptr, ulong size)
	{
		free((void*)ptr);
	}

	internal unsafe static Eigen.ScalarHolder* PassThroughLw(Eigen.ScalarHolder* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns self unchanged; _Right is not read.
	/// </summary>
	internal unsafe static std.BufferFreer* PassThroughBic(std.BufferFreer* self, std.RangeHolder* _Right)
	{
		return self;
	}

	/// <summary>
	/// A plain reinterpretation; no value is read through _Val.
	/// </summary>
	internal unsafe static int* CastToIntPointer(std.NodeHeadRef* _Val)
	{
		return (int*)_Val;
	}

	internal unsafe static std.NodeHeadRef* PassThroughBht(std.NodeHeadRef* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Widens the int key to 64 bits with sign extension and XORs it with a fixed constant. Key 0
	/// hashes to the constant itself. A negative key such as -1 first becomes all 64 bits set, so
	/// its hash is the bitwise complement of the constant. Sign extension and XOR with a constant
	/// are both one-to-one, so distinct int keys never share a hash.
	/// </summary>
	internal unsafe static ulong HashIntKey(int* _Keyval)
	{
		return (ulong)(*(int*)_Keyval) ^ 3735928559uL;
	}

	internal unsafe static std.TreeNode** PassThroughBifPointerPointer(std.TreeNode** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Does nothing: no memory is released for these pointers here.
	/// </summary>
	internal unsafe static void NoOpReleaseBifPointers(std.NodeAllocatorC* allocator, std.TreeNode** _Ptr)
	{
	}

	/// <summary>
	/// Empty: the elements in [_First, _Last) are left as they are, and the allocator is not
	/// touched.
	/// </summary>
	internal unsafe static void DestroyRange(std.ValuePointer* _First, std.ValuePointer* _Last, std.ValueAllocator* _Al)
	{
	}

	/// <summary>
	/// Returns a malloc block for size elements of 16 bytes each. A zero size returns null without
	/// calling malloc. The limit is the largest count whose 16-byte total still fits in a 64-bit
	/// byte count, and uwz is called when size exceeds it. uwz is also called when malloc returns
	/// null for a non-zero byte count.
	/// </summary>
	internal unsafe static std.EncodingView* AllocateElements16(ulong size)
	{
		std.EncodingView* result;
		if (size == checked((ulong)0L))
		{
			result = null;
		}
		else
		{
			if (size > 1152921504606846975uL)
			{
				uwz();
			}
			void* ptr;
			// Checked, so a product past the ulong range throws OverflowException instead of
			// wrapping to a small allocation. Example: size 4 gives 64 bytes.
			ulong byteCount = checked(size * 16uL);
			ptr = malloc(byteCount);
			if (ptr == null && byteCount != checked((ulong)0L))
			{
				uwz();
			}
			result = (std.EncodingView*)ptr;
		}
		return result;
	}

	internal unsafe static std.EncodingView* PassThroughEn(std.EncodingView* ptr)
	{
		return ptr;
	}

	/// <summary>
	/// Allocates _Count 24-byte entries with new; the hint is ignored. A zero count returns null
	/// without allocating. A count above the largest whose 24-byte total fits in 64 bits, or a null
	/// result from new, calls aiuw and returns null, so callers must check the result.
	/// </summary>
	internal unsafe static std.MapNode* AllocateEntries24(ulong _Count, std.MapNode* hint)
	{
		void* ptr = null;
		if (_Count != checked((ulong)0L))
		{
			if (768614336404564650uL < _Count)
			{
				aiuw();
				return null;
			}
			ptr = @new(checked(_Count * 24uL));
			if (ptr == null)
			{
				aiuw();
				return null;
			}
		}
		return (std.MapNode*)ptr;
	}

	internal unsafe static void NoOpReleaseInts(std.NodeAllocatorC* allocator, std.NodeHeadRef* _Ptr)
	{
	}

	/// <summary>
	/// Copies the 8-byte pointer value stored at _V0 into the slot at _Ptr when _Ptr is non-null.
	/// On an exception, the catch block calls delete on a non-null slot and rethrows.
	/// </summary>
	internal unsafe static void AssignPointerAt(std.NodeAllocatorC* allocator, std.TreeNode** _Ptr, std.TreeNode** _V0)
	{
		std.TreeNode** ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					*(long*)_Ptr = *(long*)_V0;
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	internal unsafe static std.ValuePointer* PassThroughBgaPointer(std.ValuePointer* _Val)
	{
		return _Val;
	}

	internal unsafe static std.ValuePointer* PassThroughBgaPointerAlt(std.ValuePointer* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Passes a default iterator tag and 0 to abbm, which does the work; this method only supplies
	/// those fixed extra arguments.
	/// </summary>
	internal unsafe static void FillUninitializedRange(std.ValuePointer* _First, ulong _Count, std.ValuePointer* _Pval, std.ValueAllocator* _Al)
	{
		std._Nonscalar_ptr_iterator_tag forward_iterator_tag = default(std._Nonscalar_ptr_iterator_tag);
		abbm(_First, _Count, _Pval, _Al, 0L, forward_iterator_tag);
	}

	/// <summary>
	/// Same scheme as AllocateEntries24 with 32-byte elements; the limit is the largest count whose
	/// 32-byte total fits in 64 bits. A zero count returns null; an oversized count or a failed new
	/// calls aiuw and returns null.
	/// </summary>
	internal unsafe static std.TreeNode* AllocateBifs32(ulong _Count, std.TreeNode* hint)
	{
		void* ptr = null;
		if (_Count != checked((ulong)0L))
		{
			if (576460752303423487uL < _Count)
			{
				aiuw();
				return null;
			}
			ptr = @new(checked(_Count * 32uL));
			if (ptr == null)
			{
				aiuw();
				return null;
			}
		}
		return (std.TreeNode*)ptr;
	}

	/// <summary>
	/// Same scheme for 8-byte elements. The limit equals the value MaxSizeBic reports, so any count
	/// accepted by that check also passes here.
	/// </summary>
	internal unsafe static std.ValuePointer* AllocatePointers8(ulong _Count, std.ValuePointer* hint)
	{
		void* ptr = null;
		if (_Count != checked((ulong)0L))
		{
			if (2305843009213693951uL < _Count)
			{
				aiuw();
				return null;
			}
			ptr = @new(checked(_Count * 8uL));
			if (ptr == null)
			{
				aiuw();
				return null;
			}
		}
		return (std.ValuePointer*)ptr;
	}

	/// <summary>
	/// Returns the same constant limit that AllocatePointers8 checks, independent of both
	/// arguments.
	/// </summary>
	internal unsafe static ulong MaxSizeBic(int unused, std.BufferFreer* _Al)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static double ReadDoubleBjv(Eigen.bjv* value)
	{
		return *(double*)value;
	}

	/// <summary>
	/// Calls abex with target, the reinterpreted source, 0 and the fixed count 3. InitBlgRowsFromMj
	/// makes the same call with a caller-given count.
	/// </summary>
	internal unsafe static Eigen.blg* InitBlgRowsFromBjv(Eigen.bjv* source, Eigen.blg* target)
	{
		abex(target, (Eigen.hk*)source, 0L, 3L);
		return target;
	}

	internal unsafe static Eigen.bgr* CastToBgr(Eigen.blh* value)
	{
		return (Eigen.bgr*)value;
	}

	internal unsafe static Eigen.PairView* CastToKg(Eigen.qo* value)
	{
		return (Eigen.PairView*)value;
	}

	/// <summary>
	/// aaxj receives the block first, then the matrix and i; the block is returned for chaining.
	/// </summary>
	internal unsafe static Eigen.NativeRecord059* BindRowBlock(Eigen.qo* matrix, Eigen.NativeRecord059* block, long i)
	{
		aaxj((Eigen.@internal.bor*)block, (Eigen.PairView*)matrix, i);
		return block;
	}

	internal unsafe static ulong MaxSizeBicAlt(std.BufferFreer* allocator)
	{
		return 2305843009213693951uL;
	}

	/// <summary>
	/// These shape queries ignore the view pointer and return fixed sizes. This type reports 3 rows
	/// here and 1 column below, and the pointer is never dereferenced.
	/// </summary>
	internal unsafe static long RowsOfTb(Eigen.tb* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfTb(Eigen.tb* view)
	{
		return 1L;
	}

	internal unsafe static Eigen.PairView* AssignKgFromBkd(Eigen.bkd* source, Eigen.PairView* target)
	{
		aazd((Eigen.bkc*)source, target);
		return target;
	}

	/// <summary>
	/// Stores only the source address in target's first eight bytes. Unlike BindMatrixToBjw, no
	/// setup call runs first.
	/// </summary>
	internal unsafe static Eigen.blj* BindBljToBke(Eigen.bke* source, Eigen.blj* target)
	{
		*(long*)target = (long)source;
		return target;
	}

	internal unsafe static long RowsOfBlk(Eigen.blk* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBlk(Eigen.blk* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.NativeRecord030* BindColBlockFromMp(Eigen.mp* matrix, Eigen.NativeRecord030* block, long i)
	{
		aaxl((Eigen.@internal.bot*)block, (Eigen.ShapeInfo*)matrix, i);
		return block;
	}

	/// <summary>
	/// aatq builds the product from lhs and rhs in place; the product pointer is returned.
	/// </summary>
	internal unsafe static Eigen.bgf* InitProductFromOperands(Eigen.bgf* product, Eigen.oc* lhs, Eigen.ShapeInfo* rhs)
	{
		aatq((Eigen.bgg*)product, lhs, rhs);
		return product;
	}

	/// <summary>
	/// Fixed 4 by 4, the same as bkg further down.
	/// </summary>
	internal unsafe static long RowsOfBkk(Eigen.bkk* view)
	{
		return 4L;
	}

	internal unsafe static long ColsOfBkk(Eigen.bkk* view)
	{
		return 4L;
	}

	/// <summary>
	/// Subtraction binds tighter than the shift, so the byte difference between the two stored
	/// addresses is divided by 8 with an arithmetic shift. Example: 0x1040 minus 0x1000 is 64
	/// bytes, giving 8 elements. A difference of -64 gives -8.
	/// </summary>
	internal unsafe static long PointerDistanceInElements(std.le* iterator, std.cp* _Right)
	{
		return *(long*)iterator - *(long*)_Right >> 3;
	}

	internal unsafe static long RowsOfBln(Eigen.bln* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBln(Eigen.bln* view)
	{
		return 3L;
	}

	internal static void NoOpVoidA()
	{
	}

	internal unsafe static Eigen.PackedView* CastToBgm(Eigen.bjj* value)
	{
		return (Eigen.PackedView*)value;
	}

	internal unsafe static Eigen.ShapeInfo* CastToFd(Eigen.bgn* value)
	{
		return (Eigen.ShapeInfo*)value;
	}

	internal unsafe static Eigen.PlainView* CastToBgl(Eigen.SourceIndexed* value)
	{
		return (Eigen.PlainView*)value;
	}

	/// <summary>
	/// Size is fixed at 1, independent of the view.
	/// </summary>
	internal unsafe static long SizeOfBlo(Eigen.blo* view)
	{
		return 1L;
	}

	internal unsafe static long RowsOfAxb(Eigen.SlotOps* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfAxb(Eigen.SlotOps* view)
	{
		return 3L;
	}

	internal unsafe static long RowsOfBku(Eigen.bku* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBku(Eigen.bku* view)
	{
		return 1L;
	}

	internal unsafe static long RowsOfBkv(Eigen.bkv* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBkv(Eigen.bkv* view)
	{
		return 3L;
	}

	/// <summary>
	/// Same sequence as BindMnToBjz: aixm runs on target, then the matrix address is written to
	/// target's first eight bytes.
	/// </summary>
	internal unsafe static Eigen.bjz* BindBjzToMatrix(Eigen.bjz* target, Eigen.fa* a_matrix)
	{
		aixm((Eigen.bml*)target);
		*(long*)target = (long)a_matrix;
		return target;
	}

	internal unsafe static Eigen.bjz* CastToBjz(Eigen.blt* value)
	{
		return (Eigen.bjz*)value;
	}

	internal unsafe static long RowsOfBlv(Eigen.blv* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBlv(Eigen.blv* view)
	{
		return 3L;
	}

	internal unsafe static long RowsOfTc(Eigen.tc* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfTc(Eigen.tc* view)
	{
		return 1L;
	}

	internal unsafe static Eigen.bjw* BindBjwToKg(Eigen.bjw* target, Eigen.PairView* a_matrix)
	{
		aixo((Eigen.bmn*)target);
		*(long*)target = (long)a_matrix;
		return target;
	}

	/// <summary>
	/// Combines three abbt results over index triples of the reinterpreted matrix as abbt(0,1,2) -
	/// abbt(1,0,2) + abbt(2,0,1). The first two are subtracted before the third is added. The
	/// checked context has no effect on double arithmetic, so no overflow exception comes from
	/// these lines.
	/// </summary>
	internal unsafe static double Determinant3(Eigen.PairView* m)
	{
		double partial = checked(abbt((Eigen.nw*)m, 0, 1, 2) - abbt((Eigen.nw*)m, 1, 0, 2));
		return abbt((Eigen.nw*)m, 2, 0, 1) + partial;
	}

	internal unsafe static Eigen.hk* CastToHk(Eigen.bgr* value)
	{
		return (Eigen.hk*)value;
	}

	internal unsafe static Eigen.hk* CastToHkFromBgr(Eigen.bgr* value)
	{
		return (Eigen.hk*)value;
	}

	internal unsafe static Eigen.hk* CastToHkFromBjv(Eigen.bjv* value)
	{
		return (Eigen.hk*)value;
	}

	internal unsafe static Eigen.bgr* CastToBgrFromBlh(Eigen.blh* value)
	{
		return (Eigen.bgr*)value;
	}

	/// <summary>
	/// Same constant limit as MaxSizeBic; the allocator is not read.
	/// </summary>
	internal unsafe static ulong MaxSizeBjo(std.ValueAllocatorB* _Al)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static Eigen.bkc* CastToBkc(Eigen.bkd* value)
	{
		return (Eigen.bkc*)value;
	}

	internal unsafe static long RowsOfBke(Eigen.bke* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBke(Eigen.bke* view)
	{
		return 3L;
	}

	internal unsafe static long RowsOfBkg(Eigen.@internal.bkg* view)
	{
		return 4L;
	}

	internal unsafe static long ColsOfBkg(Eigen.@internal.bkg* view)
	{
		return 4L;
	}

	internal unsafe static Eigen.bms* PassThroughBms(Eigen.bms* value)
	{
		return value;
	}

	/// <summary>
	/// Same computation as PointerDistanceInElements, for two cp iterators.
	/// </summary>
	internal unsafe static long PointerDistanceCp(std.cp* iterator, std.cp* _Right)
	{
		return *(long*)iterator - *(long*)_Right >> 3;
	}

	internal unsafe static long RowsOfBkn(Eigen.bkn* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBkn(Eigen.bkn* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bko* PassThroughBko(Eigen.bko* value)
	{
		return value;
	}

	internal static void NoOpVoidB()
	{
	}

	internal unsafe static long SizeOfBjp(Eigen.Record24Item126* view)
	{
		return 1L;
	}

	internal unsafe static Eigen.NativeRecord065* CastToBhi(Eigen.blo* value)
	{
		return (Eigen.NativeRecord065*)value;
	}

	internal unsafe static Eigen.bkq* PassThroughBkq(Eigen.bkq* value)
	{
		return value;
	}

	internal unsafe static long RowsOfBmv(Eigen.@internal.bmv* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBmv(Eigen.@internal.bmv* view)
	{
		return 1L;
	}

	internal unsafe static long RowsOfBjy(Eigen.@internal.bjy* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBjy(Eigen.@internal.bjy* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bmw* PassThroughBmw(Eigen.bmw* value)
	{
		return value;
	}

	internal unsafe static Eigen.bkx* PassThroughBkx(Eigen.bkx* value)
	{
		return value;
	}

	internal unsafe static long RowsOfBky(Eigen.bky* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBky(Eigen.bky* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bla* PassThroughBla(Eigen.bla* value)
	{
		return value;
	}

	internal unsafe static long RowsOfPh(Eigen.ph* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfPh(Eigen.ph* view)
	{
		return 1L;
	}

	internal unsafe static Eigen.bmx* PassThroughBmx(Eigen.bmx* value)
	{
		return value;
	}

	internal unsafe static Eigen.bjw* CastToBjwFromBmy(Eigen.bmy* value)
	{
		return (Eigen.bjw*)value;
	}

	internal unsafe static Eigen.bmz* PassThroughBmz(Eigen.bmz* value)
	{
		return value;
	}

	internal static void NoOpVoidC()
	{
	}

	/// <summary>
	/// Reads the 64-bit value stored at holder and returns it as a bmc pointer. The holder itself
	/// is not returned.
	/// </summary>
	internal unsafe static Eigen.bmc* DerefToBmc(Eigen.bmd* holder)
	{
		return (Eigen.bmc*)*(long*)holder;
	}

	internal unsafe static Eigen.bls* PassThroughBls(Eigen.bls* value)
	{
		return value;
	}

	internal unsafe static Eigen.NativeRecord059* BindRowBlockRef(Eigen.NativeRecord059* block, Eigen.PairView* xpr, long i)
	{
		aaxj((Eigen.@internal.bor*)block, xpr, i);
		return block;
	}

	/// <summary>
	/// Only the matrix address is stored; a_index is not recorded anywhere.
	/// </summary>
	internal unsafe static Eigen.blj* BindBljToMatrix(Eigen.blj* target, Eigen.bne* matrix, long a_index)
	{
		*(long*)target = (long)matrix;
		return target;
	}

	internal unsafe static Eigen.NativeRecord030* BindColBlockRef(Eigen.NativeRecord030* block, Eigen.ShapeInfo* xpr, long i)
	{
		aaxl((Eigen.@internal.bot*)block, xpr, i);
		return block;
	}

	internal unsafe static Eigen.bnf* PassThroughBnf(Eigen.bnf* value)
	{
		return value;
	}

	internal unsafe static Eigen.bng* PassThroughBng(Eigen.bng* value)
	{
		return value;
	}

	internal unsafe static ulong MaxSizeBjoAlt(std.ValueAllocatorB* allocator)
	{
		return 2305843009213693951uL;
	}

	internal unsafe static Eigen.bkj* PassThroughBkj(Eigen.bkj* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnh* PassThroughBnh(Eigen.bnh* value)
	{
		return value;
	}

	internal unsafe static Eigen.bni* PassThroughBni(Eigen.bni* value)
	{
		return value;
	}

	internal unsafe static long RowsOfBii(Eigen.bii* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBii(Eigen.bii* view)
	{
		return 3L;
	}

	internal unsafe static long RowsOfBhb(Eigen.bhb* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBhb(Eigen.bhb* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bnj* PassThroughBnj(Eigen.bnj* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnk* PassThroughBnk(Eigen.bnk* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnl* PassThroughBnl(Eigen.bnl* value)
	{
		return value;
	}

	internal unsafe static long RowsOfBjx(Eigen.bjx* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bnm* PassThroughBnm(Eigen.bnm* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnn* PassThroughBnn(Eigen.bnn* value)
	{
		return value;
	}

	internal unsafe static Eigen.ble* PassThroughBle(Eigen.ble* value)
	{
		return value;
	}

	internal unsafe static long RowsOfBkw(Eigen.bkw* view)
	{
		return 3L;
	}

	internal unsafe static long ColsOfBkw(Eigen.bkw* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bno* PassThroughBno(Eigen.bno* value)
	{
		return value;
	}

	internal unsafe static Eigen.bld* PassThroughBld(Eigen.bld* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnp* PassThroughBnp(Eigen.bnp* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnq* PassThroughBnq(Eigen.bnq* value)
	{
		return value;
	}

	internal static void NoOpVoidD()
	{
	}

	internal static void NoOpVoidE()
	{
	}

	internal unsafe static Eigen.bnu* PassThroughBnu(Eigen.bnu* value)
	{
		return value;
	}

	internal unsafe static Eigen.bnx* PassThroughBnx(Eigen.bnx* value)
	{
		return value;
	}

	internal static void NoOpVoidF()
	{
	}

	internal unsafe static Eigen.bny* BindRowBlockBny(Eigen.bny* block, Eigen.PairView* xpr, long i)
	{
		aaxj((Eigen.@internal.bor*)block, xpr, i);
		return block;
	}

	internal unsafe static Eigen.bnz* PassThroughBnz(Eigen.bnz* value)
	{
		return value;
	}

	internal unsafe static Eigen.NativeRecord118* BindColBlockBoa(Eigen.NativeRecord118* block, Eigen.ShapeInfo* xpr, long i)
	{
		aaxl((Eigen.@internal.bot*)block, xpr, i);
		return block;
	}

	/// <summary>
	/// Builds a flag set from _Mode bit by bit; the stream argument is not read. A clear bit 1
	/// starts flags at 4, a set bit 1 starts at 0. A clear bit 2 adds 2, bit 8 maps to 8, and bit 4
	/// maps to 16. Examples: _Mode 0 gives 6, _Mode 1 gives 2, _Mode 3 gives 0, and _Mode 6 gives 4
	/// | 16 = 20.
	/// </summary>
	internal unsafe static int ComputeOpenMode(std.bmf* stream, int _Mode)
	{
		checked
		{
			int flags = 0;
			int initial = ((_Mode & 1) != 0) ? flags : 4;
			flags = initial;
			if ((_Mode & 2) == 0)
			{
				flags |= 2;
			}
			if ((_Mode & 8) != 0)
			{
				flags |= 8;
			}
			if ((_Mode & 4) != 0)
			{
				flags |= 16;
			}
			return flags;
		}
	}

	internal unsafe static Eigen.bob* PassThroughBob(Eigen.bob* value)
	{
		return value;
	}

	internal unsafe static Eigen.boc* PassThroughBoc(Eigen.boc* value)
	{
		return value;
	}

	internal unsafe static Eigen.bod* PassThroughBod(Eigen.bod* value)
	{
		return value;
	}

	internal unsafe static Eigen.boe* PassThroughBoe(Eigen.boe* value)
	{
		return value;
	}

	internal unsafe static Eigen.SourceIndexed* PassThroughBhh(Eigen.SourceIndexed* value)
	{
		return value;
	}

	internal unsafe static Eigen.bof* PassThroughBof(Eigen.bof* value)
	{
		return value;
	}

	/// <summary>
	/// Fixed 3 rows regardless of the view.
	/// </summary>
	internal unsafe static long RowsOfBjz(Eigen.bjz* view)
	{
		return 3L;
	}

	internal unsafe static Eigen.bog* PassThroughBog(Eigen.bog* value)
	{
		return value;
	}

	internal unsafe static Eigen.@internal.boh* PassThroughBoh(Eigen.@internal.boh* value)
	{
		return value;
	}

	internal unsafe static Eigen.boi* PassThroughBoi(Eigen.boi* value)
	{
		return value;
	}

	internal unsafe static Eigen.bok* PassThroughBok(Eigen.bok* value)
	{
		return value;
	}

	internal unsafe static Eigen.bom* PassThroughBom(Eigen.bom* value)
	{
		return value;
	}

	internal static void NoOpVoidG()
	{
	}

	internal static void NoOpVoidH()
	{
	}

	internal unsafe static Eigen.bop* PassThroughBop(Eigen.bop* value)
	{
		return value;
	}

	internal unsafe static Eigen.boq* PassThroughBoq(Eigen.boq* value)
	{
		return value;
	}

	internal unsafe static Eigen.bos* PassThroughBos(Eigen.bos* value)
	{
		return value;
	}

	internal unsafe static Eigen.bou* PassThroughBou(Eigen.bou* value)
	{
		return value;
	}

	internal unsafe static Eigen.@internal.bov* PassThroughBov(Eigen.@internal.bov* value)
	{
		return value;
	}

	internal unsafe static Eigen.bow* PassThroughBow(Eigen.bow* value)
	{
		return value;
	}

	internal unsafe static Eigen.box* PassThroughBox(Eigen.box* value)
	{
		return value;
	}

	internal static void NoOpVoidI()
	{
	}

	internal unsafe static Eigen.boy* PassThroughBoy(Eigen.boy* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpa* PassThroughBpa(Eigen.bpa* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpc* PassThroughBpc(Eigen.bpc* value)
	{
		return value;
	}

	internal unsafe static Eigen.@internal.bpd* PassThroughBpd(Eigen.@internal.bpd* value)
	{
		return value;
	}

	/// <summary>
	/// Writes only the data pointer into map's first eight bytes. nbRows and nbCols are not stored,
	/// so the map's shape does not come from these arguments.
	/// </summary>
	internal unsafe static Eigen.Record16Item115* InitMapFromData(Eigen.Record16Item115* map, double* dataPtr, long nbRows, long nbCols)
	{
		*(long*)map = (long)dataPtr;
		return map;
	}

	/// <summary>
	/// Fixed 1 column regardless of the view.
	/// </summary>
	internal unsafe static long ColsOfKg(Eigen.PairView* view)
	{
		return 1L;
	}

	internal unsafe static Eigen.bpg* PassThroughBpg(Eigen.bpg* value)
	{
		return value;
	}

	internal unsafe static Eigen.bph* PassThroughBph(Eigen.bph* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpi* PassThroughBpi(Eigen.bpi* value)
	{
		return value;
	}

	internal unsafe static Eigen.@internal.bpj* PassThroughBpj(Eigen.@internal.bpj* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpk* PassThroughBpk(Eigen.bpk* value)
	{
		return value;
	}

	internal unsafe static Eigen.@internal.bpl* PassThroughBpl(Eigen.@internal.bpl* value)
	{
		return value;
	}

	/// <summary>
	/// Empty: nothing in the map is released, including the data pointer stored by InitMapFromData,
	/// which is not freed here.
	/// </summary>
	internal unsafe static void NoOpReleaseBpe(Eigen.Record16Item115* map)
	{
	}

	internal unsafe static Eigen.bpm* PassThroughBpm(Eigen.bpm* value)
	{
		return value;
	}

	internal unsafe static void NoOpReleaseBpf(Eigen.Record24Item067* record)
	{
	}

	internal unsafe static Eigen.bpn* PassThroughBpn(Eigen.bpn* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpo* PassThroughBpo(Eigen.bpo* value)
	{
		return value;
	}

	internal unsafe static Eigen.@internal.bpp* PassThroughBpp(Eigen.@internal.bpp* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpq* PassThroughBpq(Eigen.bpq* value)
	{
		return value;
	}

	internal unsafe static Eigen.bpr* PassThroughBpr(Eigen.bpr* value)
	{
		return value;
	}

	/// <summary>
	/// Returns matrix unchanged. rows, cols and func are ignored, so no resize happens and the
	/// requested dimensions are not checked.
	/// </summary>
	internal unsafe static Eigen.bii* ResizeBii(Eigen.bii* matrix, long rows, long cols, Eigen.@internal.sa* func)
	{
		return matrix;
	}

	internal unsafe static std.bka* PassThroughBka(std.bka* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads the entries at (2,0), (1,0) and (0,0) through acfc and returns their sum, adding the
	/// second and third first. For values 1, 2 and 3 at rows 0, 1 and 2, the result is 1 + (2 + 3)
	/// = 6.
	/// </summary>
	internal unsafe static double Determinant3Bos(Eigen.bos* view)
	{
		double third = acfc((Eigen.blj*)view, 2L, 0L);
		double second = acfc((Eigen.blj*)view, 1L, 0L);
		return acfc((Eigen.blj*)view, 0L, 0L) + (second + third);
	}

	/// <summary>
	/// Guards nbRows * nbCols against long overflow before vxd gets the product. Comparing nbRows
	/// with long.MaxValue / nbCols avoids forming the overflowing product, and a zero dimension
	/// skips the test, which also prevents a division by zero. Example: nbCols = 2 and nbRows =
	/// 2^62 exceed long.MaxValue / 2, so uwz is called.
	/// </summary>
	internal unsafe static void ResizeChecked(Eigen.fe* storage, long nbRows, long nbCols, ulong* unused)
	{
		if (nbRows != 0L && nbCols != 0L && nbRows > long.MaxValue / nbCols)
		{
			uwz();
		}
		// vxd gets the element count followed by both dimensions; unused is ignored.
		vxd((Eigen.ht*)storage, nbRows * nbCols, nbRows, nbCols);
	}

	internal unsafe static void AssignFdFromBkm(Eigen.bkm* source, Eigen.ShapeInfo* dst)
	{
		acmn((Eigen.@internal.bkl*)source, dst);
	}

	/// <summary>
	/// Same reinterpretation as ReadDouble.
	/// </summary>
	internal unsafe static double ReadDoubleEn(std.EncodingView* x)
	{
		return *(double*)x;
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal unsafe static bool IsApproxEqual(double* x, double* y, double* precision)
	{
		// A one-sided test: |x| must be within precision times |y|, so swapping x and y can change
		// the answer. With x = 0.001, y = 1 and precision = 0.01 it is true. With y = 0 only x = 0
		// passes, and a NaN in any argument makes it false.
		return System.Math.Abs(*x) <= System.Math.Abs(*y) * *precision;
	}

	internal unsafe static Eigen.ShapeInfo* InitIdentity3FromKg(Eigen.fe* storage, Eigen.qo* other)
	{
		// Sizes storage for 3 by 3 first, passing 9 elements, so acuu then writes into storage
		// already shaped to match. The same storage is returned, viewed as ShapeInfo.
		vxd((Eigen.ht*)storage, checked((long)checked(3u * 3u)), 3L, 3L);
		acuu((Eigen.ShapeInfo*)storage, (Eigen.PairView*)other);
		return (Eigen.ShapeInfo*)storage;
	}

	internal unsafe static void AssignFaFromBkuAlt(Eigen.bku* source, Eigen.fa* dst)
	{
		acmz((Eigen.@internal.bkt*)source, dst);
	}

	internal unsafe static void AssignQoFromKe(Eigen.SlotView* target, Eigen.qo* other)
	{
		// Same call as AssignKgFromNw, with both pointers reinterpreted for absm.
		absm((Eigen.qo*)target, (Eigen.SlotView*)other);
	}

	/// <summary>
	/// Same body as ConstructIntElement, taking a jz allocator that is not read.
	/// </summary>
	internal unsafe static void ConstructIntElementJz(std.jz* _Al, int* _Ptr, int* _V0)
	{
		int* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					*(int*)_Ptr = *(int*)_V0;
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	internal unsafe static void ConstructIntElementJzCopy(std.jz* _Al, int* _Ptr, int* _V0)
	{
		int* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					*(int*)_Ptr = *(int*)_V0;
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	internal unsafe static std.MapNode* PassThroughCi(std.MapNode* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same as ConstructEntryAt, with a different allocator type that is not read.
	/// </summary>
	internal unsafe static void ConstructEntryBip(std.NodeAllocatorB* _Al, std.MapNode* _Ptr, std.MapNode* _V0)
	{
		std.MapNode* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					uzd(_Ptr, _V0);
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	internal unsafe static std.MapNode* PassThroughCiAlt(std.MapNode* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructEntryBipCopy(std.NodeAllocatorB* _Al, std.MapNode* _Ptr, std.MapNode* _V0)
	{
		std.MapNode* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					uzd(_Ptr, _V0);
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Unlike FreeBlock, releases nothing.
	/// </summary>
	internal unsafe static void NoOpFreeBlock(std.EncodingView* ptr, ulong size)
	{
	}

	/// <summary>
	/// Returns self; other is not read.
	/// </summary>
	internal unsafe static std.ValueAllocatorB* PassThroughBjo(std.ValueAllocatorB* self, std.RangeHolder* other)
	{
		return self;
	}

	/// <summary>
	/// Returns a default tag; first and last are not read.
	/// </summary>
	internal unsafe static std._Nonscalar_ptr_iterator_tag MakeIteratorTagCi(std.MapNode* first, std.MapNode* last)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Supplies abrh with 0 and a default iterator tag and returns abrh's result unchanged.
	/// </summary>
	internal unsafe static std.MapNode* CopyEntryRange(std.MapNode* _First, std.MapNode* _Last, std.MapNode* _Dest, std.NodeAllocator* _Al)
	{
		std._Nonscalar_ptr_iterator_tag forward_iterator_tag = default(std._Nonscalar_ptr_iterator_tag);
		return abrh(_First, _Last, _Dest, _Al, 0L, forward_iterator_tag);
	}

	internal unsafe static void NoOpReleaseBifPointersJm(std.BlockAllocator* _Al, std.TreeNode** _Ptr)
	{
	}

	internal unsafe static std._Nonscalar_ptr_iterator_tag MakeIteratorTagBga(std.ValuePointer* first, std.ValuePointer* last)
	{
		std._Nonscalar_ptr_iterator_tag result = default(std._Nonscalar_ptr_iterator_tag);
		return result;
	}

	/// <summary>
	/// Empty: nothing in the range is destroyed, whatever tag is passed.
	/// </summary>
	internal unsafe static void DestroyRangeTagged(std.ValuePointer* _First, std.ValuePointer* _Last, std.ValueAllocator* _Al, std._Nonscalar_ptr_iterator_tag tag)
	{
	}

	/// <summary>
	/// Applies the same count limit as AllocateElements16, calling uwz when size is above it. Sizes
	/// at or below the limit pass silently.
	/// </summary>
	internal static void CheckMaxSize(ulong size)
	{
		if (size > 1152921504606846975uL)
		{
			uwz();
		}
	}

	internal unsafe static void NoOpReleaseIntsJm(std.BlockAllocator* _Al, std.NodeHeadRef* _Ptr)
	{
	}

	internal unsafe static std.TreeNode** PassThroughBifPointerPointerAlt(std.TreeNode** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same body as AssignPointerAt, with a BlockAllocator that is not read.
	/// </summary>
	internal unsafe static void AssignBifPointerAt(std.BlockAllocator* _Al, std.TreeNode** _Ptr, std.TreeNode** _V0)
	{
		std.TreeNode** ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					*(long*)_Ptr = *(long*)_V0;
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	/// <summary>
	/// Same pattern as CopyEntryRange for pointer-sized elements, delegating to abrn.
	/// </summary>
	internal unsafe static std.ValuePointer* CopyPointerRange(std.ValuePointer* _First, std.ValuePointer* _Last, std.ValuePointer* _Dest, std.ValueAllocator* _Al)
	{
		std._Nonscalar_ptr_iterator_tag forward_iterator_tag = default(std._Nonscalar_ptr_iterator_tag);
		return abrn(_First, _Last, _Dest, _Al, 0L, forward_iterator_tag);
	}

	internal unsafe static std.ValuePointer* PassThroughBgaSrc(std.ValuePointer* _Src)
	{
		return _Src;
	}

	internal unsafe static std.ValuePointer* NullBgaPointer(std.ValuePointer* unused)
	{
		// Always returns null, ignoring its argument.
		return null;
	}

	internal unsafe static Eigen.blg* InitBlgRowsFromMj(Eigen.mj* source, Eigen.blg* target, long n)
	{
		// Like InitBlgRowsFromBjv, but the count passed to abex is n instead of 3.
		abex(target, (Eigen.hk*)source, 0L, n);
		return target;
	}

	internal unsafe static Eigen.PlainView* PassThroughBgl(Eigen.PlainView* _Arg)
	{
		return _Arg;
	}

	internal unsafe static Eigen.ReleasableOwner* PassThroughBhj(Eigen.ReleasableOwner* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.EncodingView** PassThroughEnPointerPointer(std.EncodingView** _Arg)
	{
		return _Arg;
	}

	internal unsafe static long* PassThroughLongPointer(long* _Arg)
	{
		return _Arg;
	}

	internal static void NoOpVoidJ()
	{
	}

	internal static void NoOpVoidK()
	{
	}

	internal static void NoOpVoidL()
	{
	}

	internal static void NoOpVoidM()
	{
	}

	internal unsafe static Eigen.NativeRecord063* BindRowBlockBqe(Eigen.qo* matrix, Eigen.NativeRecord063* block, long i)
	{
		// Uses abln rather than aaxj, passing the block first, then the matrix viewed as PairView,
		// then i.
		abln((Eigen.@internal.buz*)block, (Eigen.PairView*)matrix, i);
		return block;
	}

	internal unsafe static Eigen.PairView* CastToKgFromKf(Eigen.kf* value)
	{
		return (Eigen.PairView*)value;
	}

	internal unsafe static double* CastToDoublePointer(Eigen.hp* value)
	{
		return (double*)value;
	}

	/// <summary>
	/// Same body as ConstructEntryBip.
	/// </summary>
	internal unsafe static void ConstructEntryBipAlt(std.NodeAllocatorB* allocator, std.MapNode* _Ptr, std.MapNode* _Val)
	{
		std.MapNode* ptr = _Ptr;
		checked
		{
			try
			{
				if (_Ptr != null)
				{
					uzd(_Ptr, _Val);
				}
			}
			catch
			{
				if (ptr != null)
				{
					delete((void*)ptr, (void*)_Ptr);
				}
				throw;
			}
		}
	}

	internal unsafe static Eigen.bkf* PassThroughBkf(Eigen.bkf* value)
	{
		return value;
	}

	internal unsafe static Eigen.NativeRecord032* BindBlockFromMp(Eigen.mp* matrix, Eigen.NativeRecord032* block, long startRow, long startCol, long blockRows, long blockCols)
	{
		// wmk receives the block, the matrix viewed as ShapeInfo, then start row, start column,
		// block rows and block columns, in that order.
		wmk((Eigen.@internal.vv*)block, (Eigen.ShapeInfo*)matrix, startRow, startCol, blockRows, blockCols);
		return block;
	}

	internal unsafe static Eigen.bgf* CastToBgfFromBqi(Eigen.bqi* value)
	{
		return (Eigen.bgf*)value;
	}

	internal unsafe static double* DerefToDoublePointer(std.le* iterator)
	{
		// Reads the 64-bit address held by the iterator and returns it as a double pointer; the
		// double itself is not read.
		return (double*)*(long*)iterator;
	}
}
