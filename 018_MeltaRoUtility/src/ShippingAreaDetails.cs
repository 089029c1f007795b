/*
 * Carries one shipping area's values as public fields, including the decimal ShippingAreaNo and
 * ParentNo, with no logic or validation of its own.
 */
using System;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 实体类:ShippingAreaDetails
	/// </summary>
	public class ShippingAreaDetails 
	{
        public int ShippingAreaID;

        public Decimal ShippingAreaNo;

        public string Name;

        public string Code;

        public Decimal ParentNo;

        public string Description;

        public int Sort;

        public Decimal Least;

        public bool HaveChild;

        public int Ztds;

        public string Shipps;
        public bool IsHdfk;
    }
}
