/*
 * Collects small native-style helpers for Module1: allocators that check an element count before
 * allocating, the count limits they enforce, bounded CRT string calls, swaps, and many pointer
 * pass-throughs, casts and constant getters. The @new-based allocators return null for a zero
 * count without allocating. For elements wider than one byte they first compare the count with a
 * limit, so the byte size fits in a ulong. When that check or @new fails they call aiuw and return
 * null. Several helpers treat the first 8 bytes of a struct as a stored address or value, and the
 * advance, data, offset and equality helpers get their results that way. No fields are declared,
 * so the methods share no state.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Treats the first 8 bytes of self as an address and moves it in place by _Off eight-byte
	/// steps. For _Off = 3 the stored address grows by 24, and a negative _Off moves it back. The
	/// same self is returned so calls can be chained.
	/// </summary>
	internal static unsafe std.le* AdvancePointerByLongs(std.le* self, long _Off)
	{
		*(long*)self += _Off * 8L;
		return self;
	}

	internal static unsafe sbyte* AllocateByteBuffer(std.StringConstIterator* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0)
		{
			result = @new(_Count);
			if (result == null)
			{
				aiuw();
				return null;
			}
		}
		return (sbyte*)result;
	}

	/// <summary>
	/// The limit for one-byte elements is the whole ulong range, matching AllocateByteBuffer, which
	/// makes no count check.
	/// </summary>
	internal static unsafe ulong MaxByteBufferSize(std.StringConstIterator* self)
	{
		return ulong.MaxValue;
	}

	/// <summary>
	/// 768614336404564650 is ulong.MaxValue / 24 rounded down, the largest count of 24-byte items
	/// whose byte size still fits in a ulong. It is the bound AllocateCkArray, AllocatePointArray
	/// and AllocateFaArray test before multiplying by 24.
	/// </summary>
	internal static unsafe ulong MaxCountFor24ByteItems(std.ja* _Al)
	{
		return 768614336404564650uL;
	}

	/// <summary>
	/// 2305843009213693951 is ulong.MaxValue / 8, the largest count of 8-byte items whose byte size
	/// fits in a ulong. The 8-byte allocators below compare against the same value.
	/// </summary>
	internal static unsafe ulong MaxCountFor8ByteItems(std.jk* _Al)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe ulong MaxCountForDoubleItems(std.jp* _Al)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe cc_exchange_lib.Vector3dData** AllocateVector3dDataPointerArray(std.ju* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (2305843009213693951uL < _Count || (result = @new(_Count * 8)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (cc_exchange_lib.Vector3dData**)result;
	}

	internal static unsafe ulong MaxCountForVector3dDataPointers(std.ju* _Al)
	{
		return 2305843009213693951uL;
	}

	/// <summary>
	/// 4611686018427387903 is ulong.MaxValue / 4, the bound AllocateIntArray uses for 4-byte items.
	/// </summary>
	internal static unsafe ulong MaxCountFor4ByteItems(std.jz* _Al)
	{
		return 4611686018427387903uL;
	}

	/// <summary>
	/// Returns its argument unchanged. The other Identity* methods here do the same for their own
	/// pointer types.
	/// </summary>
	internal static unsafe Eigen.mx* IdentityMxPointer(Eigen.mx* value)
	{
		return value;
	}

	internal static void DoNothing()
	{
	}

	internal static unsafe Eigen.my* IdentityMyPointer(Eigen.my* value)
	{
		return value;
	}

	internal static unsafe Eigen.mz* IdentityMzPointer(Eigen.mz* value)
	{
		return value;
	}

	/// <summary>
	/// Same steps as the 8-byte allocator but with a 24-byte stride, so the bound is
	/// 768614336404564650; a count of 2 requests 48 bytes.
	/// </summary>
	internal static unsafe std.ck* AllocateCkArray(std.kh* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (768614336404564650uL < _Count || (result = @new(_Count * 24)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (std.ck*)result;
	}

	internal static unsafe ulong MaxCountFor24ByteItemsLx(std.lx* self)
	{
		return 768614336404564650uL;
	}

	internal static unsafe ulong MaxCountFor24ByteItemsKj(std.kj* _Al)
	{
		return 768614336404564650uL;
	}

	internal static unsafe ulong MaxCountFor8ByteItemsKo(std.ko* _Al)
	{
		return 2305843009213693951uL;
	}

	/// <summary>
	/// Same in-place advance as AdvancePointerByLongs: the stored 8-byte value grows by _Off * 8,
	/// and self is returned.
	/// </summary>
	internal static unsafe std.cp* AdvanceCpPointerByLongs(std.cp* self, long _Off)
	{
		*(long*)self += _Off * 8L;
		return self;
	}

	/// <summary>
	/// Copies nothing; both arguments are left as they are.
	/// </summary>
	internal static unsafe void CopyCpNoOp(std.cp* self, std.cp* other)
	{
	}

	internal static unsafe sbyte* AllocateByteBufferIc(std.StringIterator* self, ulong _Count)
	{
		void* result = null;
		if (_Count != 0)
		{
			result = @new(_Count);
			if (result == null)
			{
				aiuw();
				return null;
			}
		}
		return (sbyte*)result;
	}

	internal static unsafe ulong MaxByteBufferSizeIc(std.StringIterator* _Al)
	{
		return ulong.MaxValue;
	}

	internal static unsafe ulong MaxCountFor24ByteItemsJa(std.ja* self)
	{
		return 768614336404564650uL;
	}

	internal static unsafe ulong MaxCountFor8ByteItemsJk(std.jk* self)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe ulong MaxCountForDoubleItemsJp(std.jp* self)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe ulong MaxCountForVector3dDataPointersJu(std.ju* self)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe ulong MaxCountFor4ByteItemsJz(std.jz* self)
	{
		return 4611686018427387903uL;
	}

	internal static unsafe Eigen.na* IdentityNaPointer(Eigen.na* value)
	{
		return value;
	}

	internal static unsafe Eigen.nb* IdentityNbPointer(Eigen.nb* value)
	{
		return value;
	}

	internal static unsafe ulong MaxCountFor24ByteItemsKh(std.kh* _Al)
	{
		return 768614336404564650uL;
	}

	internal static unsafe ulong MaxCountFor24ByteItemsKjAlt(std.kj* self)
	{
		return 768614336404564650uL;
	}

	internal static unsafe ulong MaxCountFor8ByteItemsKoAlt(std.ko* self)
	{
		return 2305843009213693951uL;
	}

	internal static unsafe ulong MaxByteBufferSizeIcAlt(std.StringIterator* self)
	{
		return ulong.MaxValue;
	}

	internal static unsafe Eigen.ni* IdentityNiPointer(Eigen.ni* value)
	{
		return value;
	}

	internal static unsafe ulong MaxCountFor24ByteItemsKhAlt(std.kh* self)
	{
		return 768614336404564650uL;
	}

	/// <summary>
	/// Appends at most _Count wide characters from _Source to the text already in _Dest. wcsncat_s
	/// is told the destination holds 260 characters including the terminator, and its error code
	/// (zero on success) is returned unchanged.
	/// </summary>
	internal static unsafe int ConcatenateWideCharSafe(d.nj* _Dest, char* _Source, ulong _Count)
	{
		return wcsncat_s((char*)_Dest, 260uL, _Source, _Count);
	}

	/// <summary>
	/// Copies at most _Count wide characters into _Dest, treated as a 260-character buffer, and
	/// returns the wcsncpy_s error code as is.
	/// </summary>
	internal static unsafe int CopyWideCharSafe(d.nj* _Dest, char* _Source, ulong _Count)
	{
		return wcsncpy_s((char*)_Dest, 260uL, _Source, _Count);
	}

	/// <summary>
	/// strcpy_s is told the destination is 16 bytes, so a source of 16 or more characters, which
	/// leaves no room for the terminator, makes the call fail rather than write past the buffer.
	/// </summary>
	internal static unsafe int CopyAnsiStringSafe(d.nk* _Dest, sbyte* _Source)
	{
		return strcpy_s((sbyte*)_Dest, 16uL, _Source);
	}

	/// <summary>
	/// Uppercases the text in place. _strupr_s expects its terminator within those 16 bytes and
	/// reports an error code otherwise.
	/// </summary>
	internal static unsafe int ConvertAnsiStringToUpperSafe(d.nk* _String)
	{
		return _strupr_s((sbyte*)_String, 16uL);
	}

	/// <summary>
	/// Swaps through a temporary; passing the same pointer twice leaves the value unchanged.
	/// </summary>
	internal static unsafe void SwapInts(int* _Left, int* _Right)
	{
		int num = *_Left;
		*_Left = *_Right;
		*_Right = num;
	}

	internal static unsafe void SwapLongs(long* _Left, long* _Right)
	{
		long num = *_Left;
		*_Left = *_Right;
		*_Right = num;
	}

	/// <summary>
	/// Returns a pointer, not a value, and ties go to _Left: values 5 and 5 give _Left, while 3 and
	/// 7 give _Right.
	/// </summary>
	internal static unsafe int* GreaterOfIntPointers(int* _Left, int* _Right)
	{
		return (*_Left < *_Right) ? _Right : _Left;
	}

	/// <summary>
	/// aiqr runs on target first, and only then are target's first 8 bytes overwritten with
	/// source's address. Whatever aiqr wrote there is therefore replaced, and target refers to
	/// source rather than holding a copy of its data.
	/// </summary>
	internal static unsafe Eigen.nm* AssignMlToNm(Eigen.Count4Info* source, Eigen.nm* target)
	{
		aiqr((Eigen.pw*)target);
		*(long*)target = (long)source;
		return target;
	}

	internal static unsafe Eigen.nn* IdentityNnPointer(Eigen.nn* value)
	{
		return value;
	}

	/// <summary>
	/// Reinterprets self as the 4x4 type and reuses Determinant4x4.
	/// </summary>
	internal static unsafe double DeterminantOfLb(Eigen.lb* self)
	{
		return Determinant4x4((Eigen.Size4Info*)self);
	}

	/// <summary>
	/// Same order as AssignMlToNm, using aiqp: initialize target first, then store the address of
	/// source in its first 8 bytes.
	/// </summary>
	internal static unsafe Eigen.no* AssignMpToNo(Eigen.mp* source, Eigen.no* target)
	{
		aiqp((Eigen.pu*)target);
		*(long*)target = (long)source;
		return target;
	}

	internal static unsafe double NormOfNv(Eigen.nv* self)
	{
		return vuv(vtw((Eigen.fp*)self));
	}

	/// <summary>
	/// xwe gets other first and self second, and self is returned so the assignment can be chained.
	/// </summary>
	internal static unsafe Eigen.PairView* AssignNuToKg(Eigen.PairView* self, Eigen.nu* other)
	{
		xwe((Eigen.fl*)other, self);
		return self;
	}

	internal static unsafe double DotProductLd(Eigen.ld* self, Eigen.ld* other)
	{
		return vuw(self, other);
	}

	internal static unsafe API_DDU.Point* IdentityPointPointer(API_DDU.Point* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Reports equality without reading either argument. U1 marshalling returns the bool to native
	/// callers as a single byte.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreJcEqual(std.jc* _Left, std.jc* _Right)
	{
		return true;
	}

	internal static unsafe void SwapPointPointers(API_DDU.Point** _Left, API_DDU.Point** _Right)
	{
		API_DDU.Point* value = *_Left;
		*_Left = *_Right;
		*_Right = value;
	}

	internal static unsafe std.fc* IdentityFcPointer(std.fc* _Arg)
	{
		return _Arg;
	}

	internal static unsafe Eigen.Size4Info* IdentityFfPointer(Eigen.Size4Info* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// For each of the 4 columns, aisf is called twice with the same source, at row 0 and at row 2.
	/// The result is self viewed as the 4x4 type.
	/// </summary>
	internal static unsafe Eigen.Size4Info* FillMatrixFromMl(Eigen.jf* self, Eigen.Count4Info* other)
	{
		for (long col = 0L; col < 4L; col++)
		{
			aisf((Eigen.ho*)self, 0L, col, other);
			aisf((Eigen.ho*)self, 2L, col, other);
		}
		return (Eigen.Size4Info*)self;
	}

	internal static unsafe std.ck* IdentityCkPointer(std.ck* _Arg)
	{
		return _Arg;
	}

	internal static unsafe double* IdentityDoublePointer(double* _Val)
	{
		return _Val;
	}

	internal static unsafe double* IdentityDoublePointerAlt(double* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies *_V0 into *_Ptr when _Ptr is not null; a null _Ptr is skipped and still counts as
	/// constructed. constructed is set only after the write, so if reading or writing throws, the
	/// finally block passes _Ptr to delete before the exception continues.
	/// </summary>
	internal static unsafe void ConstructDoubleAtPointer(std.jm* self, double* _Ptr, double* _V0)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe double* IdentityDoublePointerSecond(double* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Same steps as ConstructDoubleAtPointer.
	/// </summary>
	internal static unsafe void ConstructDoubleAtPointerSafe(std.jm* self, double* _Ptr, double* _V0)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Copies without the try/finally, so nothing is handed to delete if the write throws; a null
	/// _Ptr is skipped.
	/// </summary>
	internal static unsafe void AssignDoubleIfNotNull(std.jm* self, double* _Ptr, double* _V0)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_V0;
		}
	}

	internal static unsafe void** IdentityVoidPointerPointer(void** _Val)
	{
		return _Val;
	}

	internal static unsafe void** IdentityVoidPointerPointerAlt(void** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same guarded copy as ConstructDoubleAtPointer, but the stored item is a void pointer.
	/// </summary>
	internal static unsafe void ConstructVoidPointerAtPointer(std.jr* self, void** _Ptr, void** _V0)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe cc_exchange_lib.Vector3dData** IdentityVector3dDataPointerPointer(cc_exchange_lib.Vector3dData** _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Same guarded copy, applied to a Vector3dData pointer slot.
	/// </summary>
	internal static unsafe void ConstructVector3dDataPointerAtPointer(std.jw* self, cc_exchange_lib.Vector3dData** _Ptr, cc_exchange_lib.Vector3dData** _V0)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	/// <summary>
	/// Unguarded copy of the Vector3dData pointer; a null _Ptr leaves nothing written.
	/// </summary>
	internal static unsafe void AssignVector3dDataPointerIfNotNull(std.jw* self, cc_exchange_lib.Vector3dData** _Ptr, cc_exchange_lib.Vector3dData** _V0)
	{
		if (_Ptr != null)
		{
			*_Ptr = *_V0;
		}
	}

	internal static unsafe int* IdentityIntPointer(int* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// size is not read, because free needs only the pointer, and free ignores a null pointer. The
	/// int and long versions below behave the same way.
	/// </summary>
	internal static unsafe void FreeDoubleBuffer(double* ptr, ulong size)
	{
		free((void*)ptr);
	}

	internal static unsafe void FreeIntBuffer(int* ptr, ulong size)
	{
		free((void*)ptr);
	}

	internal static unsafe void FreeLongBuffer(long* ptr, ulong size)
	{
		free((void*)ptr);
	}

	internal static unsafe std.ck* IdentityCkPointerAlt(std.ck* _Val)
	{
		return _Val;
	}

	internal static unsafe Eigen.fa* IdentityFaPointer(Eigen.fa* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Forwards to wrd with self viewed as std.kj; ConstructFaRangeAlt forwards the same arguments
	/// to wgo instead.
	/// </summary>
	internal static unsafe void ConstructFaRange(std.kl* self, Eigen.fa* _Ptr, Eigen.fa* _V0)
	{
		wrd((std.kj*)self, _Ptr, _V0);
	}

	internal static unsafe void ConstructFaRangeAlt(std.kl* self, Eigen.fa* _Ptr, Eigen.fa* _V0)
	{
		wgo((std.kj*)self, _Ptr, _V0);
	}

	internal static unsafe std.ge* IdentityGePointer(std.ge* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns false without comparing either argument.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CompareKqFalse(std.kq* _Left, std.kq* _Right)
	{
		return false;
	}

	internal static unsafe std.ib* IdentityIbPointer(std.ib* _Val)
	{
		return _Val;
	}

	internal static unsafe std.ib* IdentityIbPointerAlt(std.ib* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.ib* IdentityIbPointerSecond(std.ib* _Val)
	{
		return _Val;
	}

	internal static unsafe void ConstructSbytePointerAtPointer(std.StringConstIterator* self, sbyte** _Ptr, sbyte** _V0)
	{
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*_Ptr = *_V0;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete((void*)_Ptr, (void*)_Ptr);
			}
		}
	}

	internal static unsafe void DoNothingSbytePointerPointer(std.StringConstIterator* self, sbyte** _Ptr)
	{
	}

	internal static unsafe sbyte* IdentitySbytePointer(sbyte* _Val)
	{
		return _Val;
	}

	internal static unsafe std.fc* IdentityFcPointerAlt(std.fc* _Arg)
	{
		return _Arg;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool CompareJcFalse(std.jc* _Left, std.jc* _Right)
	{
		return false;
	}

	internal static unsafe Eigen.lc* IdentityLcPointer(Eigen.lc* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Leaves the range and the allocator argument untouched; the other Destroy*Range methods here
	/// do the same.
	/// </summary>
	internal static unsafe void DestroyDoubleRange(double* _First, double* _Last, std.jm* _Al)
	{
	}

	internal static unsafe void DestroyVector3dDataPointerRange(cc_exchange_lib.Vector3dData** _First, cc_exchange_lib.Vector3dData** _Last, std.jw* _Al)
	{
	}

	internal static unsafe void DoNothingBfr(std.bfr* tag)
	{
	}

	internal static unsafe void DestroyVoidPointerRange(void** _First, void** _Last, std.jr* _Al)
	{
	}

	internal static unsafe void DestroyIntRange(int* _First, int* _Last, std.kb* _Al)
	{
	}

	internal static unsafe double* AllocateDoubleArray(ulong size)
	{
		if (size == 0)
		{
			return null;
		}
		if (size > 2305843009213693951uL)
		{
			uwz();
		}
		ulong num = size * 8;
		void* ptr = malloc(num);
		if (ptr == null && num != 0)
		{
			uwz();
		}
		return (double*)ptr;
	}

	/// <summary>
	/// Passes the fill arguments to wdy together with null and a default
	/// _Nonscalar_ptr_iterator_tag value.
	/// </summary>
	internal static unsafe void UninitializedFillCkRange(std.ck* _First, ulong _Count, std.ck* _Pval, std.lx* _Al)
	{
		std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
		wdy(_First, _Count, _Pval, _Al, null, tag);
	}

	internal static unsafe void DestroyFaRange(Eigen.fa* _First, Eigen.fa* _Last, std.kl* _Al)
	{
	}

	internal static unsafe void DestroyIbRange(std.ib* _First, std.ib* _Last, std.kq* _Al)
	{
	}

	internal static void DoNothingAgain()
	{
	}

	/// <summary>
	/// hint is not read. The bound 768614336404564650 keeps _Count * 24 within a ulong, and a count
	/// of 10 requests 240 bytes.
	/// </summary>
	internal static unsafe API_DDU.Point* AllocatePointArray(ulong _Count, API_DDU.Point* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (768614336404564650uL < _Count || (result = @new(_Count * 24)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (API_DDU.Point*)result;
	}

	internal static void DoNothingSecond()
	{
	}

	internal static void DoNothingThird()
	{
	}

	internal static unsafe double* AllocateDoubleArrayWithHint(ulong _Count, double* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (2305843009213693951uL < _Count || (result = @new(_Count * 8)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (double*)result;
	}

	internal static unsafe void** AllocateVoidPointerArray(ulong _Count, void** hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (2305843009213693951uL < _Count || (result = @new(_Count * 8)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (void**)result;
	}

	internal static unsafe int* AllocateIntArray(ulong _Count, int* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (4611686018427387903uL < _Count || (result = @new(_Count * 4)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (int*)result;
	}

	internal static unsafe Eigen.fa* AllocateFaArray(ulong _Count, Eigen.fa* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (768614336404564650uL < _Count || (result = @new(_Count * 24)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (Eigen.fa*)result;
	}

	internal static unsafe std.ib* AllocateIbArray(ulong _Count, std.ib* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (2305843009213693951uL < _Count || (result = @new(_Count * 8)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (std.ib*)result;
	}

	internal static unsafe cc_exchange_lib.Vector3dData** AllocateVector3dDataPointerArrayAlt(ulong _Count, cc_exchange_lib.Vector3dData** hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (2305843009213693951uL < _Count || (result = @new(_Count * 8)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (cc_exchange_lib.Vector3dData**)result;
	}

	internal static unsafe std.ck* AllocateCkArrayAlt(ulong _Count, std.ck* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			if (768614336404564650uL < _Count || (result = @new(_Count * 24)) == null)
			{
				aiuw();
				return null;
			}
		}
		return (std.ck*)result;
	}

	internal static unsafe sbyte* AllocateSbyteArray(ulong _Count, sbyte* hint)
	{
		void* result = null;
		if (_Count != 0)
		{
			result = @new(_Count);
			if (result == null)
			{
				aiuw();
				return null;
			}
		}
		return (sbyte*)result;
	}

	/// <summary>
	/// 2.220446049250313E-16 is 2^-52, the gap between 1.0 and the next larger double. It is not
	/// .NET's double.Epsilon, which is the smallest positive subnormal.
	/// </summary>
	internal static double MachineEpsilonDouble()
	{
		return 2.220446049250313E-16;
	}

	internal static unsafe Eigen.hk* CastIyToHk(Eigen.iy* self)
	{
		return (Eigen.hk*)self;
	}

	internal static unsafe Eigen.Size4Info* CastJgToFf(Eigen.AlignmentInfo* self)
	{
		return (Eigen.Size4Info*)self;
	}

	internal static unsafe Eigen.fa* CastJiToFa(Eigen.ji* self)
	{
		return (Eigen.fa*)self;
	}

	/// <summary>
	/// Returns a fixed value whatever self points to; none of the Constant* methods here read their
	/// arguments.
	/// </summary>
	internal static unsafe long ConstantThreeOfJi(Eigen.ji* self)
	{
		return 3L;
	}

	internal static unsafe long ConstantOneOfJi(Eigen.ji* self)
	{
		return 1L;
	}

	/// <summary>
	/// vyp gets the block first and the source second, then the start row, start column and the
	/// block's row and column counts. The filled block is returned, not self.
	/// </summary>
	internal static unsafe Eigen.NativeRecord028* InitBlockFromMp(Eigen.mp* self, Eigen.NativeRecord028* block, long startRow, long startCol, long blockRows, long blockCols)
	{
		vyp((Eigen.@internal.rh*)block, (Eigen.ShapeInfo*)self, startRow, startCol, blockRows, blockCols);
		return block;
	}

	/// <summary>
	/// vyr fills column from self at index i, and column is returned.
	/// </summary>
	internal static unsafe Eigen.NativeRecord034* InitColumnFromMp(Eigen.mp* self, Eigen.NativeRecord034* column, long i)
	{
		vyr((Eigen.@internal.rj*)column, (Eigen.ShapeInfo*)self, i);
		return column;
	}

	internal static unsafe long ConstantFourOfOp(Eigen.op* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantFourOfOpAlt(Eigen.op* self)
	{
		return 4L;
	}

	internal static unsafe Eigen.fg* CastOsToFg(Eigen.os* self)
	{
		return (Eigen.fg*)self;
	}

	/// <summary>
	/// aiqp runs first, then self's first 8 bytes receive a_matrix's address, so self refers to the
	/// matrix. InitNmFromFf follows the same order with aiqr.
	/// </summary>
	internal static unsafe Eigen.no* InitNoFromFd(Eigen.no* self, Eigen.ShapeInfo* a_matrix)
	{
		aiqp((Eigen.pu*)self);
		*(long*)self = (long)a_matrix;
		return self;
	}

	internal static unsafe Eigen.no* CastOtToNo(Eigen.ot* self)
	{
		return (Eigen.no*)self;
	}

	internal static void DoNothingFourth()
	{
	}

	/// <summary>
	/// Reads the base address stored in self's first 8 bytes and adds index * 8, so index 2 gives
	/// base + 16.
	/// </summary>
	internal static unsafe double* OffsetDoublePointer(Eigen.fq* self, long index)
	{
		return (double*)(index * 8L + *(long*)self);
	}

	internal static unsafe Eigen.fj* CastOwToFj(Eigen.ow* self)
	{
		return (Eigen.fj*)self;
	}

	/// <summary>
	/// Returns self without reading a_size, nbRows or nbCols, so nothing is resized.
	/// </summary>
	internal static unsafe Eigen.SlotView* ResizeKe(Eigen.SlotView* self, long a_size, long nbRows, long nbCols)
	{
		return self;
	}

	internal static void DoNothingFifth()
	{
	}

	internal static unsafe Eigen.PairView* CastKfToKg(Eigen.kf* self)
	{
		return (Eigen.PairView*)self;
	}

	internal static unsafe long ConstantThreeOfOz(Eigen.oz* self)
	{
		return 3L;
	}

	internal static unsafe long ConstantOneOfOz(Eigen.oz* self)
	{
		return 1L;
	}

	internal static unsafe Eigen.nm* InitNmFromFf(Eigen.nm* self, Eigen.Size4Info* a_matrix)
	{
		aiqr((Eigen.pw*)self);
		*(long*)self = (long)a_matrix;
		return self;
	}

	internal static unsafe long ConstantFourOfPa(Eigen.pa* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantFourOfPaAlt(Eigen.pa* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantFourOfPb(Eigen.pb* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantOneOfPb(Eigen.pb* self)
	{
		return 1L;
	}

	/// <summary>
	/// Combines six wes results on m. Each call takes an index pair and its complementary pair, so
	/// every 2-element subset of {0,1,2,3} appears once as the first pair: (0,1|2,3), (0,2|1,3),
	/// (0,3|1,2), (1,2|0,3), (1,3|0,2), (2,3|0,1). Their signs are +, −, +, +, −, +, applied in
	/// that order.
	/// </summary>
	internal static unsafe double Determinant4x4(Eigen.Size4Info* m)
	{
		double sum = wes((Eigen.lb*)m, 0, 1, 2, 3) - wes((Eigen.lb*)m, 0, 2, 1, 3);
		sum = wes((Eigen.lb*)m, 0, 3, 1, 2) + sum;
		sum = wes((Eigen.lb*)m, 1, 2, 0, 3) + sum;
		sum = sum - wes((Eigen.lb*)m, 1, 3, 0, 2);
		return wes((Eigen.lb*)m, 2, 3, 0, 1) + sum;
	}

	/// <summary>
	/// Returns true without reading source, target, row, column or data.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool TryGetMatrixBlock(Eigen.ShapeInfo* source, Eigen.fi* target, long row, long column, double* data)
	{
		return true;
	}

	internal static unsafe Eigen.pn* IdentityPnPointer(Eigen.pn* value)
	{
		return value;
	}

	/// <summary>
	/// Same 4-column, rows-0-and-2 loop as FillMatrixFromMl, passing other as the source type aisf
	/// takes, and dst is returned.
	/// </summary>
	internal static unsafe Eigen.Size4Info* CopyFfMatrix(Eigen.Size4Info* dst, Eigen.Size4Info* other)
	{
		for (long col = 0L; col < 4L; col++)
		{
			aisf((Eigen.ho*)dst, 0L, col, (Eigen.Count4Info*)other);
			aisf((Eigen.ho*)dst, 2L, col, (Eigen.Count4Info*)other);
		}
		return dst;
	}

	/// <summary>
	/// Before vxd sizes self to nbRows * nbCols, the product is tested for overflow by dividing
	/// instead of multiplying. With nbCols = 4, any nbRows above long.MaxValue / 4 calls uwz. A
	/// zero dimension skips the division, which would otherwise divide by zero, and a zero product
	/// is passed on.
	/// </summary>
	internal static unsafe void ResizeFeChecked(Eigen.fe* self, long nbRows, long nbCols)
	{
		bool flag;
		bool flag2;
		if (nbRows != 0 && nbCols != 0)
		{
			flag = (nbRows > long.MaxValue / nbCols);
		}
		else
		{
			flag = false;
		}
		if (flag)
		{
			uwz();
		}
		if (nbRows != 0 && nbCols != 0)
		{
			flag2 = (nbRows > long.MaxValue / nbCols);
		}
		else
		{
			flag2 = false;
		}
		if (flag2)
		{
			uwz();
		}
		vxd((Eigen.ht*)self, nbRows * nbCols, nbRows, nbCols);
	}

	/// <summary>
	/// Reads self's first 8 bytes as a data address; DataOfHu does the same for its own type.
	/// </summary>
	internal static unsafe double* DataOfHt(Eigen.ht* self)
	{
		return (double*)*(long*)self;
	}

	internal static unsafe long ConstantFourOfNn(Eigen.nn* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantFourOfNnAlt(Eigen.nn* self)
	{
		return 4L;
	}

	internal static unsafe Eigen.nt* IdentityNtPointer(Eigen.nt* value)
	{
		return value;
	}

	internal static unsafe Eigen.fh* CastOuToFh(Eigen.ou* self)
	{
		return (Eigen.fh*)self;
	}

	internal static unsafe Eigen.fm* CastQaToFm(Eigen.qa* self)
	{
		return (Eigen.fm*)self;
	}

	internal static unsafe double* DataOfHu(Eigen.hu* self)
	{
		return (double*)*(long*)self;
	}

	internal static unsafe Eigen.ShapeInfo* CastFrToFd(Eigen.fr* self)
	{
		return (Eigen.ShapeInfo*)self;
	}

	internal static unsafe Eigen.nw* IdentityNwPointer(Eigen.nw* value)
	{
		return value;
	}

	internal static unsafe Eigen.ScalarHolder* IdentityLwPointer(Eigen.ScalarHolder* self, long size, long rows, long cols)
	{
		return self;
	}

	internal static unsafe long ConstantThreeOfNy(Eigen.ny* self)
	{
		return 3L;
	}

	internal static unsafe long ConstantOneOfNy(Eigen.ny* self)
	{
		return 1L;
	}

	internal static unsafe Eigen.oa* IdentityOaPointer(Eigen.oa* value)
	{
		return value;
	}

	internal static unsafe long ConstantFourOfNm(Eigen.nm* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantFourOfNmAlt(Eigen.nm* self)
	{
		return 4L;
	}

	internal static unsafe Eigen.oe* IdentityOePointer(Eigen.oe* value)
	{
		return value;
	}

	internal static unsafe Eigen.nm* CastPaToNm(Eigen.pa* self)
	{
		return (Eigen.nm*)self;
	}

	internal static unsafe Eigen.og* IdentityOgPointer(Eigen.og* value)
	{
		return value;
	}

	internal static unsafe long ConstantFourOfOh(Eigen.oh* self)
	{
		return 4L;
	}

	internal static unsafe long ConstantOneOfOh(Eigen.oh* self)
	{
		return 1L;
	}

	/// <summary>
	/// Compares only the first 8 bytes of each argument as longs, so anything after them does not
	/// affect the result; NotEqualCo and the Ct pair use the same test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EqualCo(std.co* self, std.co* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqualCo(std.co* self, std.co* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool EqualCt(std.ct* self, std.ct* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool NotEqualCt(std.ct* self, std.ct* _Right)
	{
		return *(long*)self != *(long*)_Right;
	}

	/// <summary>
	/// Copies the double at the start of other into self and returns self; SpecialName marks it in
	/// metadata as an operator-style member.
	/// </summary>
	[SpecialName]
	internal static unsafe Eigen.@internal.qb* OperatorAssignQb(Eigen.@internal.qb* self, Eigen.@internal.qb* other)
	{
		*(double*)self = *(double*)other;
		return self;
	}

	internal static unsafe Eigen.qc* IdentityQcPointer(Eigen.qc* value)
	{
		return value;
	}

	/// <summary>
	/// Writes *other into the first 8 bytes of self as a double, and returns self for chaining.
	/// </summary>
	internal static unsafe Eigen.@internal.qe* AssignDoubleToQe(Eigen.@internal.qe* self, double* other)
	{
		*(double*)self = *other;
		return self;
	}

	/// <summary>
	/// Same vyp call as InitBlockFromMp, with the source given directly; self is returned.
	/// </summary>
	internal static unsafe Eigen.NativeRecord028* InitBlockFromFd(Eigen.NativeRecord028* self, Eigen.ShapeInfo* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
	{
		vyp((Eigen.@internal.rh*)self, xpr, a_startRow, a_startCol, blockRows, blockCols);
		return self;
	}

	internal static unsafe Eigen.NativeRecord028* CastQfToOm(Eigen.qf* self)
	{
		return (Eigen.NativeRecord028*)self;
	}

	/// <summary>
	/// Same vyr call as InitColumnFromMp, with self as the column being filled.
	/// </summary>
	internal static unsafe Eigen.NativeRecord034* InitColumnFromFd(Eigen.NativeRecord034* self, Eigen.ShapeInfo* xpr, long i)
	{
		vyr((Eigen.@internal.rj*)self, xpr, i);
		return self;
	}

	internal static unsafe long ConstantOneOfIx(Eigen.ix* self)
	{
		return 1L;
	}

	internal static long ConstantFour()
	{
		return 4L;
	}

	/// <summary>
	/// Returns the first 8 bytes of self read as a long.
	/// </summary>
	internal static unsafe long ValueOfQm(Eigen.@internal.qm* self)
	{
		return *(long*)self;
	}

	internal static unsafe Eigen.ns* IdentityNsPointer(Eigen.ns* value)
	{
		return value;
	}

	internal static unsafe Eigen.qn* IdentityQnPointer(Eigen.qn* value)
	{
		return value;
	}

	internal static unsafe Eigen.nu* IdentityNuPointer(Eigen.nu* value)
	{
		return value;
	}

	internal static unsafe long ConstantOneOfQa(Eigen.qa* self)
	{
		return 1L;
	}

	internal static unsafe Eigen.nv* IdentityNvPointer(Eigen.nv* value)
	{
		return value;
	}

	internal static unsafe Eigen.qo* IdentityQoPointer(Eigen.qo* value)
	{
		return value;
	}

	internal static unsafe Eigen.@internal.qp* IdentityQpPointer(Eigen.@internal.qp* value)
	{
		return value;
	}

	internal static unsafe Eigen.qq* IdentityQqPointer(Eigen.qq* value)
	{
		return value;
	}

	internal static unsafe Eigen.ob* IdentityObPointer(Eigen.ob* value)
	{
		return value;
	}

	internal static unsafe Eigen.qr* IdentityQrPointer(Eigen.qr* value)
	{
		return value;
	}

	internal static unsafe Eigen.qs* IdentityQsPointer(Eigen.qs* value)
	{
		return value;
	}

	/// <summary>
	/// Leaves both arguments as they are; DoNothingCo and DoNothingCt only accept the call.
	/// </summary>
	internal static unsafe void DoNothingCo(std.co* self, std.co* other)
	{
	}

	internal static unsafe void DoNothingCt(std.ct* self, std.ct* other)
	{
	}

	internal static unsafe Eigen.qt* IdentityQtPointer(Eigen.qt* value)
	{
		return value;
	}

	internal static unsafe Eigen.qu* IdentityQuPointer(Eigen.qu* value)
	{
		return value;
	}

	[SpecialName]
	internal static unsafe Eigen.@internal.qe* OperatorAssignQe(Eigen.@internal.qe* self, Eigen.@internal.qe* other)
	{
		*(double*)self = *(double*)other;
		return self;
	}

	internal static unsafe Eigen.qv* IdentityQvPointer(Eigen.qv* value)
	{
		return value;
	}

	/// <summary>
	/// Same vyp call as InitBlockFromFd, applied to a different block record type.
	/// </summary>
	internal static unsafe Eigen.NativeRecord116* InitBlockFromFdAlt(Eigen.NativeRecord116* self, Eigen.ShapeInfo* xpr, long a_startRow, long a_startCol, long blockRows, long blockCols)
	{
		vyp((Eigen.@internal.rh*)self, xpr, a_startRow, a_startCol, blockRows, blockCols);
		return self;
	}

	internal static unsafe Eigen.qx* IdentityQxPointer(Eigen.qx* value)
	{
		return value;
	}

	/// <summary>
	/// Same vyr call as InitColumnFromFd, applied to a different column record type.
	/// </summary>
	internal static unsafe Eigen.NativeRecord122* InitColumnFromFdAlt(Eigen.NativeRecord122* self, Eigen.ShapeInfo* xpr, long i)
	{
		vyr((Eigen.@internal.rj*)self, xpr, i);
		return self;
	}

	internal static long ConstantOne2()
	{
		return 1L;
	}

	internal static unsafe Eigen.rb* IdentityRbPointer(Eigen.rb* value)
	{
		return value;
	}

	internal static unsafe Eigen.rc* IdentityRcPointer(Eigen.rc* value)
	{
		return value;
	}

	internal static unsafe long ConstantOneOfFq(Eigen.fq* self)
	{
		return 1L;
	}

	internal static unsafe Eigen.fm* CastQaToFmAlt(Eigen.qa* self)
	{
		return (Eigen.fm*)self;
	}

	internal static unsafe Eigen.rd* IdentityRdPointer(Eigen.rd* value)
	{
		return value;
	}

	internal static unsafe Eigen.re* IdentityRePointer(Eigen.re* value)
	{
		return value;
	}

	internal static void DoNothingSixth()
	{
	}

	internal static unsafe Eigen.rf* IdentityRfPointer(Eigen.rf* value)
	{
		return value;
	}

	internal static unsafe Eigen.rg* IdentityRgPointer(Eigen.rg* value)
	{
		return value;
	}

	internal static unsafe Eigen.ri* IdentityRiPointer(Eigen.ri* value)
	{
		return value;
	}

	internal static unsafe Eigen.rl* IdentityRlPointer(Eigen.rl* value)
	{
		return value;
	}

	internal static long ConstantOneAlt()
	{
		return 1L;
	}

	internal static unsafe Eigen.rm* IdentityRmPointer(Eigen.rm* value)
	{
		return value;
	}

	/// <summary>
	/// Returns 1 without reading self.
	/// </summary>
	internal static unsafe long ConstantOneOfFd(Eigen.ShapeInfo* self)
	{
		return 1L;
	}
}
