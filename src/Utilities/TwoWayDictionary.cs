/*
 * Keeps a one-to-one map that can be searched from either side, using two dictionaries filled
 * together: _rightLookup maps left to right and _leftLookup maps right to left. Duplicate keys on
 * either side throw from Dictionary.Add.
 */
using System;
using System.Collections.Generic;
namespace DaqCentral.Utilities {
internal class TwoWayDictionary<TLeft, TRight> {
private Dictionary<TLeft, TRight> _rightLookup;

private Dictionary<TRight, TLeft> _leftLookup;

/// <summary>
/// Pairs the items by index, so leftItems[i] maps to rightItems[i]; the two arrays must be the same
/// length.
/// </summary>
internal TwoWayDictionary(TLeft[] leftItems, TRight[] rightItems) {
	if (leftItems.Length != rightItems.Length) {
		throw new ArgumentException("Size of item lists should match.");
	}
	_leftLookup = new Dictionary<TRight, TLeft>(leftItems.Length);
	_rightLookup = new Dictionary<TLeft, TRight>(rightItems.Length);
	for (int i = 0; i < leftItems.Length; i++) {
		_leftLookup.Add(rightItems[i], leftItems[i]);
		_rightLookup.Add(leftItems[i], rightItems[i]);
	}
}

internal TwoWayDictionary() : this(new TLeft[0], new TRight[0]) {
}

internal void Add(TLeft left, TRight right) {
	_leftLookup.Add(right, left);
	_rightLookup.Add(left, right);
}

internal bool LeftKeyExists(TLeft key) {
	return _rightLookup.ContainsKey(key);
}

/// <summary>
/// Returns a copy, so later additions do not change the returned array.
/// </summary>
internal TLeft[] LeftKeys {
	get {
		TLeft[] keys = new TLeft[_rightLookup.Keys.Count];
		_rightLookup.Keys.CopyTo(keys, 0);
		return keys;
	}
}

/// <summary>
/// Throws KeyNotFoundException when the key is absent; check it first with RightKeyExists.
/// </summary>
internal TLeft LeftLookup(TRight rightKey) {
	return _leftLookup[rightKey];
}

internal bool RightKeyExists(TRight key) {
	return _leftLookup.ContainsKey(key);
}

internal TRight[] RightKeys {
	get {
		TRight[] keys = new TRight[_leftLookup.Keys.Count];
		_leftLookup.Keys.CopyTo(keys, 0);
		return keys;
	}
}

internal TRight RightLookup(TLeft leftKey) {
	return _rightLookup[leftKey];
}
}
}
