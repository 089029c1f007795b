/*
 * Defines the dispatch-only COM interface for the RSA signing component. Every call goes through
 * IDispatch, so members are looked up by the DispId given on each, and these eight numbers match
 * the ones on ECardRsaSignClass. String arguments and results cross the boundary as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ECardRsaSignLib
{
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("F2E51FE9-D100-4DF3-912E-2E8D24C333ED")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _DECardRsaSign
	{
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string LoadPrivateKey([MarshalAs(UnmanagedType.BStr)] string filename);

		[DispId(2)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string LoadPublicKey([MarshalAs(UnmanagedType.BStr)] string filename);

		/// <summary>
		/// signOrder takes six fields, and verifyOrder below repeats them in the same order with
		/// signedDoc appended as the seventh argument.
		/// </summary>
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string signOrder([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType);

		[DispId(4)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string verifyOrder([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType, [MarshalAs(UnmanagedType.BStr)] string signedDoc);

		[DispId(5)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string signReply([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType, [MarshalAs(UnmanagedType.BStr)] string status, [MarshalAs(UnmanagedType.BStr)] string payType);

		/// <summary>
		/// Takes nine arguments: the eight of signReply, with signedDoc placed eighth before
		/// payType. This is not a simple append as it is in verifyOrder.
		/// </summary>
		[DispId(6)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string verifyReply([MarshalAs(UnmanagedType.BStr)] string MerId, [MarshalAs(UnmanagedType.BStr)] string OrdId, [MarshalAs(UnmanagedType.BStr)] string TransAmt, [MarshalAs(UnmanagedType.BStr)] string CuryId, [MarshalAs(UnmanagedType.BStr)] string TransDate, [MarshalAs(UnmanagedType.BStr)] string TransType, [MarshalAs(UnmanagedType.BStr)] string status, [MarshalAs(UnmanagedType.BStr)] string signedDoc, [MarshalAs(UnmanagedType.BStr)] string payType);

		/// <summary>
		/// Arguments are positional: KeyPriFileName comes first and KeyPubFileName second.
		/// </summary>
		[DispId(7)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string Gd_RsA_Generate_Key_Save([MarshalAs(UnmanagedType.BStr)] string KeyPriFileName, [MarshalAs(UnmanagedType.BStr)] string KeyPubFileName);

		/// <summary>
		/// Dispatch number 8 is the only member with no parameters, and it still returns a
		/// BSTR-marshalled string.
		/// </summary>
		[DispId(8)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		string RSAVerify_FreeRsaKey();
	}
}
