/*
 * Holds items to sort and gives each its correct position by value.
 */
using System;
using System.Linq;
using System.Collections.Generic;

public class SortQuestion {

	public IList<SortItem> Items;

	public SortQuestion () {
	}

	public void AddItem(SortItem i) {
		if (Items==null) Items = new List<SortItem>();
		Items.Add(i);
	}


	public void SetOrders () {
		foreach (var i in Items) {
			// Counts the items with a greater value, so for values 3, 1, 2 the positions are 3, 1,
			// 2; equal values get the same position.
			i.CorrectPosition = Items.Count - Items.Count(x => x.Value > i.Value);
		}
	}

}
