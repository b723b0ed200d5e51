/*
 * Browser storage used by the app through IJSRuntime:
 *   dataSyncLocalStorage  - 003 LocalStorageService (plain and protected values in localStorage)
 *   mcCompress            - 003 CompressUtil (compressed values in localStorage and the API's compressed answers)
 *   blazorCulture         - 005 WebAssemblyHostExtension, CultureSelector; 004 BusinessFeed
 *   pwaStorage            - 005 ClearStoragePage, PreviewPage, UpdateChecker
 *
 * compressed format: base64 of gzip of UTF-8 JSON
 *   (the same bytes as C# CompressUtil.CompressAsync: GZipStream over UTF-8 JSON, then Convert.ToBase64String).
 *   compress(jsonString) -> Promise<string>; decompress(string) -> Promise<parsed object>.
 *
 * protected (encrypted) values: each UTF-16 code unit of the string is XORed with
 *   (key[i % key.length] & 0xFFFF), the resulting 16-bit units are written as two bytes each
 *   (little-endian), and the bytes are stored as base64. The key is the int[] the C# side hands in
 *   (EncryptProvider.HiddenKey). Only this file reads and writes these values.
 *   A protected value is stored under its own key name, so a protected remove also removes a
 *   value that was written unprotected under that key.
 */
(function () {
    'use strict';

    function bytesToBase64(bytes) {
        var binary = '';
        var chunk = 0x8000;
        for (var i = 0; i < bytes.length; i += chunk) {
            binary += String.fromCharCode.apply(null, bytes.subarray(i, i + chunk));
        }
        return btoa(binary);
    }

    function base64ToBytes(text) {
        var binary = atob(text);
        var bytes = new Uint8Array(binary.length);
        for (var i = 0; i < binary.length; i++) {
            bytes[i] = binary.charCodeAt(i);
        }
        return bytes;
    }

    function keyAt(key, i) {
        if (!key || !key.length) {
            return 0;
        }
        return (key[i % key.length] | 0) & 0xFFFF;
    }

    function encrypt(value, key) {
        var text = value == null ? '' : String(value);
        var bytes = new Uint8Array(text.length * 2);
        for (var i = 0; i < text.length; i++) {
            var unit = text.charCodeAt(i) ^ keyAt(key, i);
            bytes[i * 2] = unit & 0xFF;
            bytes[i * 2 + 1] = (unit >> 8) & 0xFF;
        }
        return bytesToBase64(bytes);
    }

    function decrypt(stored, key) {
        var bytes = base64ToBytes(stored);
        var units = [];
        for (var i = 0; i + 1 < bytes.length; i += 2) {
            units.push((bytes[i] | (bytes[i + 1] << 8)) ^ keyAt(key, i / 2));
        }
        var text = '';
        var chunk = 0x8000;
        for (var j = 0; j < units.length; j += chunk) {
            text += String.fromCharCode.apply(null, units.slice(j, j + chunk));
        }
        return text;
    }

    window.dataSyncLocalStorage = {
        getString: function (key) {
            return localStorage.getItem(key);
        },
        setString: function (key, value) {
            localStorage.setItem(key, value);
        },
        delete: function (key) {
            localStorage.removeItem(key);
        },
        getEncryptedString: function (key, hiddenKey) {
            var stored = localStorage.getItem(key);
            if (stored == null || stored === '') {
                return null;
            }
            try {
                return decrypt(stored, hiddenKey);
            } catch (e) {
                // Not written by setEncryptedString (not base64): there is no protected value.
                return null;
            }
        },
        setEncryptedString: function (key, value, hiddenKey) {
            localStorage.setItem(key, encrypt(value, hiddenKey));
        },
        deleteEncrypted: function (key, hiddenKey) {
            localStorage.removeItem(key);
        }
    };

    window.mcCompress = {
        compress: async function (jsonString) {
            var input = new Blob([new TextEncoder().encode(jsonString == null ? '' : String(jsonString))]);
            var stream = input.stream().pipeThrough(new CompressionStream('gzip'));
            var buffer = await new Response(stream).arrayBuffer();
            return bytesToBase64(new Uint8Array(buffer));
        },
        decompress: async function (compressed) {
            if (compressed == null || compressed === '') {
                return null;
            }
            var input = new Blob([base64ToBytes(compressed)]);
            var stream = input.stream().pipeThrough(new DecompressionStream('gzip'));
            var text = await new Response(stream).text();
            return JSON.parse(text);
        }
    };

    var cultureKey = 'BlazorCulture';

    window.blazorCulture = {
        get: function () {
            return localStorage.getItem(cultureKey);
        },
        set: function (value) {
            localStorage.setItem(cultureKey, value);
        }
    };

    async function clearCaches() {
        if (!window.caches) {
            return;
        }
        var names = await caches.keys();
        await Promise.all(names.map(function (name) { return caches.delete(name); }));
    }

    async function unregisterServiceWorkers() {
        if (!navigator.serviceWorker || !navigator.serviceWorker.getRegistrations) {
            return;
        }
        var registrations = await navigator.serviceWorker.getRegistrations();
        await Promise.all(registrations.map(function (r) { return r.unregister(); }));
    }

    window.pwaStorage = {
        // Everything the site keeps in the browser.
        clearAll: async function () {
            localStorage.clear();
            sessionStorage.clear();
            await clearCaches();
            await unregisterServiceWorkers();
        },
        // The cached files and the session; the local storage (account, cart, culture) stays.
        basicClear: async function () {
            sessionStorage.clear();
            await clearCaches();
        },
        // Lets a waiting service worker take over; the app registers none, so usually nothing waits.
        skipWaiting: async function () {
            if (!navigator.serviceWorker || !navigator.serviceWorker.getRegistration) {
                return;
            }
            var registration = await navigator.serviceWorker.getRegistration();
            if (registration && registration.waiting) {
                registration.waiting.postMessage({ type: 'SKIP_WAITING' });
            }
        }
    };
})();
