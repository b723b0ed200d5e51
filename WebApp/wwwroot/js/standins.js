/*
 * Stand-ins for the outside browser scripts the app's wrappers call, which are not loaded:
 *   mapAddress (005 Map) and mapComponent (002 MapComponent) stand in for the Google Maps JS API:
 *     markers are kept in memory and drawn as pins on a plain box (Web Mercator placement around the
 *     centre, no map tiles). Clicking the box moves the interactive marker, when the settings ask for one.
 *     Calls back: loadedCompleted, mapOnReady, onClickMarker(id), interactiveMarkerPositionChanged(lat, lng).
 *   mcGoogleRecaptcha (002 GoogleReCaptchaBaseComponent) stands in for Google reCAPTCHA:
 *     a plain checkbox is drawn into #g-recaptcha; getResponse returns the site key (the value of the
 *     hidden #sitekey input) while the box is ticked, and '' otherwise.
 */
(function () {
    'use strict';

    function callBack(dotnetRef, method) {
        if (!dotnetRef) {
            return Promise.resolve();
        }
        var args = Array.prototype.slice.call(arguments, 1);
        return dotnetRef.invokeMethodAsync.apply(dotnetRef, args).catch(function (e) {
            console.warn('callback ' + method + ' failed', e);
        });
    }

    /* ---------- maps ---------- */

    var TILE = 256;

    function worldPoint(lat, lng, zoom) {
        var size = TILE * Math.pow(2, zoom);
        var sin = Math.min(Math.max(Math.sin(lat * Math.PI / 180), -0.9999), 0.9999);
        return {
            x: (lng + 180) / 360 * size,
            y: (0.5 - Math.log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * size
        };
    }

    function worldToLatLng(x, y, zoom) {
        var size = TILE * Math.pow(2, zoom);
        var lng = x / size * 360 - 180;
        var n = Math.PI - 2 * Math.PI * y / size;
        var lat = 180 / Math.PI * Math.atan(0.5 * (Math.exp(n) - Math.exp(-n)));
        return { lat: lat, lng: lng };
    }

    function number(value, fallback) {
        var n = Number(value);
        return isFinite(n) ? n : fallback;
    }

    function createMapApi() {
        var detached = {};

        function stateOf(element) {
            var holder = element || detached;
            if (!holder.__mcMap) {
                holder.__mcMap = { lat: 0, lng: 0, zoom: 15, markers: [], interactive: null, ref: null };
            }
            return holder.__mcMap;
        }

        function putMarker(state, marker) {
            if (!marker) {
                return;
            }
            state.markers = state.markers.filter(function (m) { return m.id !== marker.id; });
            state.markers.push({
                id: marker.id,
                icon: marker.icon,
                title: marker.infoWindowHtmlContent,
                lat: number(marker.latitude, 0),
                lng: number(marker.longitude, 0)
            });
        }

        function pin(className, title, icon) {
            var el = document.createElement('span');
            el.className = className;
            el.title = title ? String(title).replace(/<[^>]*>/g, '') : '';
            if (icon) {
                var img = document.createElement('img');
                img.src = icon;
                img.alt = '';
                // A missing or blank (1x1 placeholder) icon is drawn as a dot.
                img.onerror = function () { img.remove(); el.textContent = '\u25CF'; };
                img.onload = function () { if (img.naturalWidth <= 1) img.onerror(); };
                el.appendChild(img);
            } else {
                el.textContent = '\u25CF';
            }
            return el;
        }

        function draw(element) {
            if (!element || !element.appendChild) {
                return;
            }
            var state = stateOf(element);
            element.classList.add('mc-map');
            element.innerHTML = '';
            var width = element.clientWidth || 300;
            var height = element.clientHeight || 250;
            var center = worldPoint(state.lat, state.lng, state.zoom);

            function place(el, lat, lng) {
                var p = worldPoint(lat, lng, state.zoom);
                el.style.left = (p.x - center.x + width / 2) + 'px';
                el.style.top = (p.y - center.y + height / 2) + 'px';
                element.appendChild(el);
            }

            state.markers.forEach(function (marker) {
                var el = pin('mc-map-marker', marker.title, marker.icon);
                el.addEventListener('click', function (e) {
                    e.stopPropagation();
                    callBack(state.ref, 'onClickMarker', marker.id);
                });
                place(el, marker.lat, marker.lng);
            });

            if (state.interactive) {
                place(pin('mc-map-marker mc-map-interactive', '', null), state.interactive.lat, state.interactive.lng);
            }

            var caption = document.createElement('span');
            caption.className = 'mc-map-caption';
            var shown = state.interactive || { lat: state.lat, lng: state.lng };
            caption.textContent = shown.lat.toFixed(6) + ', ' + shown.lng.toFixed(6);
            element.appendChild(caption);

            if (!element.__mcMapClick) {
                element.__mcMapClick = true;
                element.addEventListener('click', function (e) {
                    var current = stateOf(element);
                    if (!current.interactive) {
                        return;
                    }
                    var rect = element.getBoundingClientRect();
                    var c = worldPoint(current.lat, current.lng, current.zoom);
                    var point = worldToLatLng(
                        c.x + (e.clientX - rect.left) - rect.width / 2,
                        c.y + (e.clientY - rect.top) - rect.height / 2,
                        current.zoom);
                    current.interactive = point;
                    draw(element);
                    callBack(current.ref, 'interactiveMarkerPositionChanged', point.lat, point.lng);
                });
            }
        }

        return {
            configureGoogleApi: function (dotnetRef) {
                // Nothing to load: report at once (after the caller's first render) that the API is ready.
                setTimeout(function () { callBack(dotnetRef, 'loadedCompleted'); }, 0);
            },
            initMap: function (dotnetRef, element, settings) {
                settings = settings || {};
                var state = stateOf(element);
                state.ref = dotnetRef;
                state.lat = number(settings.latitude, 0);
                state.lng = number(settings.longitude, 0);
                state.zoom = number(settings.zoom, 0) || 15;
                state.interactive = settings.interactiveMarker ? { lat: state.lat, lng: state.lng } : null;
                (settings.markers || []).forEach(function (marker) { putMarker(state, marker); });
                draw(element);
                callBack(dotnetRef, 'mapOnReady');
            },
            setInteractiveMarkerLatLng: function (element, latitude, longitude, zoom) {
                var state = stateOf(element);
                state.lat = number(latitude, state.lat);
                state.lng = number(longitude, state.lng);
                state.zoom = number(zoom, 0) || state.zoom;
                state.interactive = { lat: state.lat, lng: state.lng };
                draw(element);
            },
            addMarker: function (element, dotnetRef, marker) {
                var state = stateOf(element);
                state.ref = dotnetRef || state.ref;
                putMarker(state, marker);
                draw(element);
            },
            addMarkers: function (element, dotnetRef, markers, clearAll) {
                var state = stateOf(element);
                state.ref = dotnetRef || state.ref;
                if (clearAll) {
                    state.markers = [];
                }
                (markers || []).forEach(function (marker) { putMarker(state, marker); });
                draw(element);
            },
            updateMarkerPosition: function (element, dotnetRef, id, positions) {
                var state = stateOf(element);
                var last = positions && positions.length ? positions[positions.length - 1] : null;
                if (!last) {
                    return;
                }
                // The map follows the marker it moves (the driver on a tracking map).
                state.markers.forEach(function (marker) {
                    if (marker.id === id) {
                        marker.lat = state.lat = number(last.latitude, marker.lat);
                        marker.lng = state.lng = number(last.longitude, marker.lng);
                    }
                });
                draw(element);
            },
            clearMarkers: function (element) {
                stateOf(element).markers = [];
                draw(element);
            },
            centerTo: function (element, latitude, longitude, zoom) {
                var state = stateOf(element);
                state.lat = number(latitude, state.lat);
                state.lng = number(longitude, state.lng);
                state.zoom = number(zoom, 0) || state.zoom;
                draw(element);
            }
        };
    }

    window.mapAddress = createMapApi();
    window.mapComponent = createMapApi();

    /* ---------- reCAPTCHA ---------- */

    function recaptchaBox() {
        return document.querySelector('#g-recaptcha input[type=checkbox]');
    }

    function drawRecaptcha() {
        var host = document.getElementById('g-recaptcha');
        if (!host) {
            return false;
        }
        if (recaptchaBox()) {
            return true;
        }
        var label = document.createElement('label');
        label.className = 'mc-recaptcha';
        var box = document.createElement('input');
        box.type = 'checkbox';
        label.appendChild(box);
        label.appendChild(document.createTextNode(' No soy un robot'));
        host.appendChild(label);
        return true;
    }

    window.mcGoogleRecaptcha = {
        // The component calls init before its markup is in the page: wait for #g-recaptcha a little.
        init: function () {
            if (drawRecaptcha()) {
                return;
            }
            var tries = 0;
            var timer = setInterval(function () {
                if (drawRecaptcha() || ++tries > 50) {
                    clearInterval(timer);
                }
            }, 100);
        },
        getResponse: function () {
            var box = recaptchaBox();
            if (!box || !box.checked) {
                return '';
            }
            var siteKey = document.getElementById('sitekey');
            return (siteKey && siteKey.value) || 'checked';
        },
        reset: function () {
            var box = recaptchaBox();
            if (box) {
                box.checked = false;
            }
        }
    };
    /* ---------- mcCheckout: stand-in for the card payment script (billing service); it never takes a payment ---------- */

    var checkoutRef = null;
    window.mcCheckout = {
        initialize: function (dotnetRef) {
            checkoutRef = dotnetRef;
        },
        // The payment (its token) goes to the billing stand-in (StoreApi stub/billing/pay), which answers every card payment as not paid.
        pay: function (model) {
            if (!checkoutRef) {
                return;
            }

            fetch('stub/billing/pay', { method: 'POST', headers: { 'Content-Type': 'application/json' }, body: JSON.stringify({ token: model && model.token }) })
                .then(function (response) { return response.json(); })
                .then(function (result) { checkoutRef.invokeMethodAsync('onError', { successPayment: false, responseMessage: result.Message || result.message }); })
                .catch(function () { checkoutRef.invokeMethodAsync('onError', { successPayment: false, responseMessage: 'El pago con tarjeta no está disponible.' }); });
        }
    };

    /* ---------- installPrompt (005 InstallPrompt): the browser's own install offer (beforeinstallprompt) ---------- */
    /* The browser offers an install only to a site with a web manifest and a service worker, which this app has not,
       so here the banner shows only when a beforeinstallprompt event does come. */

    var installEvent = null;
    var installRef = null;
    window.addEventListener('beforeinstallprompt', function (e) {
        e.preventDefault();
        installEvent = e;
        callBack(installRef, 'installAvailable');
    });

    window.installPrompt = {
        register: function (dotnetRef) {
            installRef = dotnetRef;
            if (installEvent) {
                callBack(installRef, 'installAvailable');
            }
        },
        prompt: function () {
            if (installEvent && installEvent.prompt) {
                installEvent.prompt();
                installEvent = null;
            }
        }
    };
})();
