/*
 * Keeps a process-wide least-frequently-used cache of parsed elements, keyed by the SHA-256 hex
 * digest of the type byte followed by the payload. One lock guards the entry map and the use
 * counts. Every insert sets both maps, and eviction removes the same key from both.
 */
using System.Security.Cryptography;

namespace WiFiExplorer;
public class InfoElementCache {
	private static readonly Lazy<InfoElementCache> _instance = new(() => new InfoElementCache(1000));
	private readonly Dictionary<string, InfoElement> _cache;
	private readonly Dictionary<string, int> _accessFrequencies;
	private readonly int _cacheLimit;
	private readonly object _lock = new();

	private InfoElementCache(int cacheLimit = 1000) {
		_cache = [];
		_accessFrequencies = [];
		_cacheLimit = cacheLimit;
	}

	public static InfoElementCache Instance => _instance.Value;

	public void CacheInfoElement(InfoElement obj, byte type, byte[] payload) {
		string hash = ComputeHash(type, payload);
		lock (_lock) {
			// Caching a known key again replaces the stored object and counts as one more use.
			if (_cache.ContainsKey(hash)) {
				_cache[hash] = obj;
				_accessFrequencies[hash]++;
				return;
			}

			// At the 1000-entry limit, one entry with the lowest count is dropped before
			// inserting, so the cache never grows past the limit.
			if (_cache.Count >= _cacheLimit)
				EvictLFU();

			_cache[hash] = obj;
			_accessFrequencies[hash] = 1;
		}
	}

	public InfoElement GetCachedInfoElement(byte type, byte[] payload) {
		string hash = ComputeHash(type, payload);
		lock (_lock) {
			if (_cache.TryGetValue(hash, out InfoElement obj)) {
				_accessFrequencies[hash]++;
				return obj;
			}
		}
		return null;
	}

	private void EvictLFU() {
		string leastFrequentlyUsedKey = _accessFrequencies
			.OrderBy(kvp => kvp.Value)
			.First().Key;

		_cache.Remove(leastFrequentlyUsedKey);
		_accessFrequencies.Remove(leastFrequentlyUsedKey);
	}

	private static string ComputeHash(byte type, byte[] payload) {
		using SHA256 sha256 = SHA256.Create();
		sha256.TransformBlock([type], 0, 1, null, 0);
		sha256.TransformFinalBlock(payload, 0, payload.Length);
		return Convert.ToHexString(sha256.Hash);
	}
}
