/*
 * Keeps a typed list of RewriterRule on top of CollectionBase; Add and the indexer cast to and
 * from its untyped InnerList.
 */
using System;

namespace URLRewriter.Config
{
	[Serializable]
	public class RewriterRuleCollection : System.Collections.CollectionBase
	{
		public virtual void Add(RewriterRule r)
		{
			this.InnerList.Add(r);
		}
	
		public RewriterRule this[int index]
		{
			get 
			{
				return (RewriterRule)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}



		}


	}
}
