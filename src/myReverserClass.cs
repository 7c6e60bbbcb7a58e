/*
 * Orders DataRows by their lib_produit text, ignoring case, for IComparer-based sorts; anything
 * that is not a DataRow throws InvalidCastException.
 */
using System;
using System.Collections;
using System.Data;  

namespace TaFeTaListeRC
{

	public class myReverserClass : IComparer
	{
		int IComparer.Compare( Object x, Object y )  
		{
			DataRow dr1 = (DataRow) x;
			DataRow dr2 = (DataRow) y;
			
			CaseInsensitiveComparer cic = new CaseInsensitiveComparer() ; 
			return cic.Compare( dr1["lib_produit"].ToString(), dr2["lib_produit"].ToString() );
		}
	}
}
