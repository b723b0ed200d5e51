/*
 * The page functions the C# code calls through IJSRuntime (002 components, 004 device utils, 005 pages),
 * each in its plainest working form. Functions called through IJSInProcessRuntime (blazorCulture.get in
 * storage.js, mcDeviceInfo.*, NetWorkStatusInitDotNet, AnalyticsInterop.configure,
 * loadingPage.loadSecondaryRequiredScripts) return at once, never a Promise.
 * Every function tolerates a missing element: it then does nothing.
 *
 * .NET callbacks made from here (the [JSInvokable] names):
 *   Startup: loadedCompleted, loadedSecondaryResourceRequiredCompleted
 *   PreviewPage: render(previewComponents, refreshAll); PageBuilder: softRefresh
 *   UpdateChecker / UpdateAvailableDetector / StickyItems: the method name handed in (OnUpdateAvailable)
 *   DeviceInfo: onClick, beforeunload, windowResize(width, height)
 *   ServerConnection: JSStatusChanged(StatusTypes: 0 = ONLINE, 1 = OFFLINE)
 *   InfiniteScrolling: LoadMoreItems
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

    function whenDomReady() {
        return new Promise(function (resolve) {
            if (document.readyState === 'loading') {
                document.addEventListener('DOMContentLoaded', function () { resolve(); }, { once: true });
            } else {
                resolve();
            }
        });
    }

    /* ---------- start-up (005 Startup) ---------- */

    var requiredLoaded = null;

    window.loadingPage = {
        remove: function () {
            var loading = document.getElementById('loading-page');
            if (loading) {
                loading.remove();
            }
        },
        // Calls Startup.loadedCompleted once, when the page is ready (the app loads no outside scripts).
        loadRequiredScripts: function (dotnetRef) {
            if (!requiredLoaded) {
                requiredLoaded = whenDomReady().then(function () {
                    return callBack(dotnetRef, 'loadedCompleted');
                });
            }
        },
        // Calls Startup.loadedSecondaryResourceRequiredCompleted; after loadedCompleted has finished
        // when that was started through loadRequiredScripts.
        loadSecondaryRequiredScripts: function (dotnetRef) {
            (requiredLoaded || whenDomReady()).then(function () {
                return callBack(dotnetRef, 'loadedSecondaryResourceRequiredCompleted');
            });
        }
    };

    /* ---------- animations: data-animation-name / -delay / -duration (002 BaseComponent) ---------- */

    function timeValue(value, fallback) {
        if (value == null || value === '') {
            return fallback;
        }
        return /^-?\d+(\.\d+)?$/.test(String(value).trim()) ? String(value).trim() + 's' : String(value).trim();
    }

    function runAnimation(el) {
        var name = el.getAttribute('data-animation-name');
        if (!name) {
            return;
        }
        el.style.animationName = name;
        el.style.animationDelay = timeValue(el.getAttribute('data-animation-delay'), '0s');
        el.style.animationDuration = timeValue(el.getAttribute('data-animation-duration'), '1s');
        el.style.animationFillMode = 'both';
        el.classList.add('animated');
    }

    var animationObserver = null;
    var animationMutations = null;
    var animationTimer = 0;

    function watchAnimations(reset) {
        var elements = document.querySelectorAll('[data-animation-name]');
        for (var i = 0; i < elements.length; i++) {
            var el = elements[i];
            if (reset) {
                el.__mcAnimationWatched = false;
                el.style.animationName = '';
                el.classList.remove('animated');
            }
            if (el.__mcAnimationWatched) {
                continue;
            }
            el.__mcAnimationWatched = true;
            if (animationObserver) {
                animationObserver.observe(el);
            } else {
                runAnimation(el);
            }
        }
    }

    window.animations = {
        init: function () {
            if (!animationObserver && 'IntersectionObserver' in window) {
                animationObserver = new IntersectionObserver(function (entries) {
                    entries.forEach(function (entry) {
                        if (entry.isIntersecting) {
                            runAnimation(entry.target);
                            animationObserver.unobserve(entry.target);
                        }
                    });
                });
            }
            if (!animationMutations && 'MutationObserver' in window && document.body) {
                animationMutations = new MutationObserver(function () {
                    clearTimeout(animationTimer);
                    animationTimer = setTimeout(function () { watchAnimations(false); }, 100);
                });
                animationMutations.observe(document.body, { childList: true, subtree: true });
            }
            watchAnimations(false);
        },
        reInit: function () {
            watchAnimations(true);
        }
    };

    /* ---------- lazy images: copy data-src to src (002 LazyLoadImage) ---------- */

    var noPicture = '/_content/Evritor.Pwa.Components/images/nopic.webp';

    function refreshImage(img) {
        if (!img || !img.getAttribute) {
            return;
        }
        var source = img.getAttribute('data-src');
        // Only a new data-src is applied, so a failed image keeps its onerror fallback.
        if (!source || img.__mcSource === source) {
            return;
        }
        img.__mcSource = source;
        img.addEventListener('load', function () { img.classList.remove('loading-image'); }, { once: true });
        // The component's own onerror fallback is spent by the first, empty src: keep the same fallback.
        img.addEventListener('error', function () {
            if (img.getAttribute('src') !== noPicture) {
                img.src = noPicture;
            }
        }, { once: true });
        img.src = source;
    }

    window.lazyImage = {
        refreshImage: refreshImage,
        reInit: function () {
            var images = document.querySelectorAll('img[data-src]');
            for (var i = 0; i < images.length; i++) {
                refreshImage(images[i]);
            }
        }
    };

    /* ---------- page preview (005 PreviewPage, PageBuilder) ---------- */
    /*
     * The page editor runs in another window (the parent of an iframe or the opener) and posts:
     *   { type: 'render', previewComponents: <PreviewComponentModel>, refreshAll: bool }
     *   { type: 'softRefresh' }
     * The data may also be posted as a JSON string.
     */

    var previewRef = null;
    var editorRef = null;
    var listeningToEditor = false;

    function listenToEditor() {
        if (listeningToEditor) {
            return;
        }
        listeningToEditor = true;
        window.addEventListener('message', function (e) {
            var data = e.data;
            if (typeof data === 'string') {
                try { data = JSON.parse(data); } catch (err) { return; }
            }
            if (!data || typeof data !== 'object') {
                return;
            }
            if (data.type === 'render' && previewRef) {
                callBack(previewRef, 'render', data.previewComponents || null, !!data.refreshAll);
            } else if (data.type === 'softRefresh' && editorRef) {
                callBack(editorRef, 'softRefresh');
            }
        });
    }

    window.previewComponent = {
        init: function (dotnetRef) {
            previewRef = dotnetRef;
            listenToEditor();
        },
        registerPwaEditorEvents: function (dotnetRef) {
            editorRef = dotnetRef;
            listenToEditor();
        }
    };

    /* ---------- update notification (005 UpdateChecker, UpdateAvailableDetector, StickyItems) ---------- */

    // The app registers no service worker; if one is registered, a waiting or newly installed worker is reported.
    window.registerForUpdateAvailableNotification = function (dotnetRef, methodName) {
        if (!navigator.serviceWorker || !navigator.serviceWorker.getRegistration) {
            return null;
        }
        navigator.serviceWorker.getRegistration().then(function (registration) {
            if (!registration) {
                return;
            }
            if (registration.waiting && navigator.serviceWorker.controller) {
                callBack(dotnetRef, methodName);
            }
            registration.addEventListener('updatefound', function () {
                var worker = registration.installing;
                if (!worker) {
                    return;
                }
                worker.addEventListener('statechange', function () {
                    if (worker.state === 'installed' && navigator.serviceWorker.controller) {
                        callBack(dotnetRef, methodName);
                    }
                });
            });
        }).catch(function () { });
        return null;
    };

    /* ---------- toasts (005 McToast) and modals (005 Modal) ---------- */

    var toastTimer = 0;
    var toastMarks = { success: '\u2713', error: '\u2715' };

    window.mcToasts = {
        show: function (message, icon, options) {
            options = options || {};
            var toast = document.getElementById('mc-toast');
            if (!toast) {
                toast = document.createElement('div');
                toast.id = 'mc-toast';
                toast.setAttribute('role', 'status');
                document.body.appendChild(toast);
            }
            toast.className = 'mc-toast show' + (icon ? ' mc-toast-' + icon : '');
            toast.textContent = (toastMarks[icon] ? toastMarks[icon] + ' ' : '') + (message || '');
            toast.onclick = options.hideOnClick === false ? null : window.mcToasts.hide;
            clearTimeout(toastTimer);
            var delay = Number(options.delay);
            if (delay > 0) {
                toastTimer = setTimeout(window.mcToasts.hide, delay * 1000);
            }
        },
        hide: function () {
            clearTimeout(toastTimer);
            var toast = document.getElementById('mc-toast');
            if (toast) {
                toast.classList.remove('show');
            }
        }
    };

    window.mcModal = {
        // Stops the page behind an open modal from scrolling.
        toggleModal: function (isVisible) {
            if (document.body) {
                document.body.classList.toggle('mc-modal-open', !!isVisible);
            }
        }
    };

    /* ---------- scrolling and navigation ---------- */

    function scrollToElement(el) {
        if (el && el.scrollIntoView) {
            el.scrollIntoView({ behavior: 'smooth', block: 'start' });
        }
    }

    window.stickyItems = {
        scrollTop: function () {
            window.scrollTo({ top: 0, behavior: 'smooth' });
        }
    };

    window.utils = {
        scrollToView: scrollToElement
    };

    window.anchors = {
        goTo: function (componentId) {
            if (!componentId) {
                return;
            }
            var target = document.getElementById(componentId) ||
                document.querySelector('[data-id="' + CSS.escape(componentId) + '"]');
            scrollToElement(target);
        }
    };

    /* ---------- inline scripts in a page's markup (005 EggFreshness) ---------- */

    // Blazor inserts a page's markup without running the <script> elements in it: each new one is run once here,
    // through a copy added to <head> and taken away again, so the page's own nodes stay as Blazor placed them.
    if ('MutationObserver' in window) {
        new MutationObserver(function (mutations) {
            mutations.forEach(function (mutation) {
                Array.prototype.forEach.call(mutation.addedNodes, function (node) {
                    var scripts = node.tagName === 'SCRIPT' ? [node] : (node.querySelectorAll ? node.querySelectorAll('script') : []);
                    Array.prototype.forEach.call(scripts, function (old) {
                        if (old.__mcRan || old.src || !document.getElementById('app') || !document.getElementById('app').contains(old)) {
                            return;
                        }
                        old.__mcRan = true;
                        var copy = document.createElement('script');
                        copy.textContent = old.textContent;
                        document.head.appendChild(copy);
                        copy.remove();
                    });
                });
            });
        }).observe(document.documentElement, { childList: true, subtree: true });
    }

    window.hasHistory = function () {
        return window.history.length > 1;
    };

    window.JsgGoBack = function (dotnetRef) {
        if (window.history.length > 1) {
            window.history.back();
        } else {
            window.location.href = document.baseURI;
        }
    };

    window.shareLink = function (url) {
        if (navigator.share) {
            navigator.share({ url: url, title: document.title }).catch(function () { });
        } else if (navigator.clipboard) {
            navigator.clipboard.writeText(url).then(function () {
                window.mcToasts.show(url, 'success', { hideOnClick: true, delay: 2 });
            }).catch(function () { });
        }
    };

    window.form = {
        // Fits the form's iframe to its content when the content can be read (same origin).
        resize: function (iframe) {
            if (!iframe || iframe.tagName !== 'IFRAME') {
                return;
            }
            function fit() {
                try {
                    var body = iframe.contentWindow && iframe.contentWindow.document.body;
                    if (body && body.scrollHeight) {
                        iframe.style.height = body.scrollHeight + 'px';
                    }
                } catch (e) {
                    // Another origin: the iframe keeps the height its style gives it.
                }
            }
            if (!iframe.__mcResize) {
                iframe.__mcResize = true;
                iframe.addEventListener('load', fit);
            }
            fit();
        }
    };

    /* ---------- analytics (005 AnalyticsService): no outside analytics is loaded ---------- */

    window.AnalyticsInterop = {
        configure: function (trackingId, pixelId, currency, country, debug) {
            return '';
        },
        navigate: function (trackingId, pixelId, uri) { },
        trackEvent: function (eventName, eventData) { },
        trackPixelEvent: function (eventName, eventData) { }
    };

    /* ---------- printing (005 JsPrintService) and script loading (005 ScriptsLoader) ---------- */

    function printHtml(html) {
        var frame = document.createElement('iframe');
        frame.style.position = 'fixed';
        frame.style.width = '0';
        frame.style.height = '0';
        frame.style.border = '0';
        document.body.appendChild(frame);
        var doc = frame.contentWindow.document;
        doc.open();
        doc.write(html);
        doc.close();
        return new Promise(function (resolve) {
            setTimeout(function () {
                frame.contentWindow.focus();
                frame.contentWindow.print();
                frame.remove();
                resolve(null);
            }, 250);
        });
    }

    window.JsPrintService = {
        printRawHtml: function (html, includeBasicHtml) {
            var content = includeBasicHtml
                ? '<!DOCTYPE html><html><head><meta charset="utf-8"><base href="' + document.baseURI + '">' +
                  '<link rel="stylesheet" href="css/app.css"></head><body>' + (html || '') + '</body></html>'
                : (html || '');
            return printHtml(content);
        },
        printHtmlElement: function (querySelector) {
            var el = querySelector ? document.querySelector(querySelector) : null;
            if (!el) {
                return null;
            }
            return window.JsPrintService.printRawHtml(el.outerHTML, true);
        }
    };

    var loadedScripts = {};

    window.ScriptLoaderInterop = {
        loadScript: function (sources) {
            return Promise.all((sources || []).map(function (source) {
                if (!loadedScripts[source]) {
                    loadedScripts[source] = new Promise(function (resolve, reject) {
                        var script = document.createElement('script');
                        script.src = source;
                        script.onload = function () { resolve(); };
                        script.onerror = function () { delete loadedScripts[source]; reject(new Error('Cannot load ' + source)); };
                        document.head.appendChild(script);
                    });
                }
                return loadedScripts[source];
            })).then(function () { return null; });
        }
    };

    /* ---------- device info (004 DeviceInfo) ---------- */

    var deviceRef = null;
    var deviceEventsWired = false;
    var lastClickTarget = null;
    var resizeTimer = 0;

    function deviceId() {
        var key = 'mcDeviceId';
        var id = null;
        try { id = localStorage.getItem(key); } catch (e) { }
        if (!id) {
            id = (window.crypto && crypto.randomUUID) ? crypto.randomUUID()
                : 'd-' + Date.now().toString(36) + '-' + Math.random().toString(36).slice(2);
            try { localStorage.setItem(key, id); } catch (e) { }
        }
        return id;
    }

    function browserName(ua) {
        if (/edg\//i.test(ua)) return 'edge';
        if (/opr\/|opera/i.test(ua)) return 'opera';
        if (/firefox|fxios/i.test(ua)) return 'firefox';
        if (/chrome|crios|chromium/i.test(ua)) return 'chrome';
        if (/safari/i.test(ua)) return 'safari';
        return 'other';
    }

    function osName(ua) {
        if (/iphone|ipad|ipod/i.test(ua)) return 'ios';
        if (/android/i.test(ua)) return 'android';
        if (/windows/i.test(ua)) return 'windows';
        if (/mac os/i.test(ua)) return 'macos';
        if (/linux/i.test(ua)) return 'linux';
        return 'other';
    }

    function wireDeviceEvents() {
        if (deviceEventsWired) {
            return;
        }
        deviceEventsWired = true;
        // The target is noted before any handler runs, so the .NET side can ask where the click was.
        document.addEventListener('click', function (e) { lastClickTarget = e.target; }, true);
        // On the body, so the .NET side hears of a click (pages close their open pop-ups) before Blazor's own
        // click handlers, which are delegated from the document, run (one of them may open a pop-up).
        document.body.addEventListener('click', function () { callBack(deviceRef, 'onClick'); });
        window.addEventListener('beforeunload', function () { callBack(deviceRef, 'beforeunload'); });
        window.addEventListener('resize', function () {
            clearTimeout(resizeTimer);
            resizeTimer = setTimeout(function () {
                callBack(deviceRef, 'windowResize', window.innerWidth, window.innerHeight);
            }, 200);
        });
    }

    function closestResult(selector, name) {
        if (!name || !lastClickTarget || !lastClickTarget.closest) {
            return [];
        }
        var el = lastClickTarget.closest(selector);
        return el ? [name, el.tagName.toLowerCase()] : [];
    }

    window.mcDeviceInfo = {
        // The shape of 004 DeviceInfo (properties are matched without regard to case).
        getInfo: function (dotnetRef) {
            deviceRef = dotnetRef || deviceRef;
            wireDeviceEvents();
            var ua = navigator.userAgent || '';
            var standalone = (window.matchMedia && window.matchMedia('(display-mode: standalone)').matches) ||
                navigator.standalone === true;
            return {
                deviceId: deviceId(),
                displayMode: standalone ? 'standalone' : 'browser',
                platform: navigator.platform || '',
                userAgent: ua,
                browser: browserName(ua),
                screenWidth: window.innerWidth,
                screenHeight: window.innerHeight,
                isDarkMode: !!(window.matchMedia && window.matchMedia('(prefers-color-scheme: dark)').matches),
                isMobile: /android|iphone|ipad|ipod|mobile/i.test(ua),
                os: osName(ua)
            };
        },
        // [className, element tag] when the last click was inside an element with that class, else [].
        getClosestClassNameAndElement: function (className) {
            return closestResult(className ? '.' + CSS.escape(className) : '', className);
        },
        // [id, element tag] when the last click was inside the element with that id, else [].
        getClosestIdAndElement: function (id) {
            return closestResult(id ? '#' + CSS.escape(id) : '', id);
        }
    };

    /* ---------- clipboard (004 ClipboardService) ---------- */

    window.mcClipboard = {
        clipboardReadText: function () {
            return navigator.clipboard ? navigator.clipboard.readText() : '';
        },
        navigatorWriteText: function (text) {
            return navigator.clipboard ? navigator.clipboard.writeText(text == null ? '' : String(text)) : null;
        }
    };

    /* ---------- network status (004 ServerConnection) ---------- */

    var ONLINE = 0;   // MonitorNetworkEnums.StatusTypes.ONLINE
    var OFFLINE = 1;  // MonitorNetworkEnums.StatusTypes.OFFLINE
    var networkRef = null;
    var networkWired = false;

    window.NetWorkStatusInitDotNet = function (dotnetRef) {
        networkRef = dotnetRef;
        if (!networkWired) {
            networkWired = true;
            window.addEventListener('online', function () { callBack(networkRef, 'JSStatusChanged', ONLINE); });
            window.addEventListener('offline', function () { callBack(networkRef, 'JSStatusChanged', OFFLINE); });
        }
        return navigator.onLine === false ? OFFLINE : ONLINE;
    };

    /* ---------- carousel (002 Carousel): a horizontal scroller with previous/next ---------- */

    function carouselSettings(settings) {
        var chosen = settings || {};
        var responsive = (chosen.responsive || []).slice().sort(function (a, b) { return b.breakpoint - a.breakpoint; });
        responsive.forEach(function (r) {
            if (r && r.settings && window.innerWidth <= r.breakpoint) {
                chosen = r.settings;
            }
        });
        return chosen;
    }

    function layoutCarousel(el) {
        var state = el.__mcCarousel;
        var content = el.querySelector('.carousel-content');
        if (!content) {
            return;
        }
        var active = carouselSettings(state.settings);
        el.style.setProperty('--slides', Math.max(1, active.slidesToShow || 1));
        if (state.settings && state.settings.gap) {
            el.style.setProperty('--carousel-gap', state.settings.gap + 'px');
        }
        var scrollable = content.scrollWidth > content.clientWidth + 1;
        var arrows = el.querySelectorAll(':scope > .carousel-arrow');
        for (var i = 0; i < arrows.length; i++) {
            arrows[i].classList.toggle('hide-arrow', active.arrows === false || !scrollable);
        }
        var dots = el.querySelector(':scope > .dots');
        if (dots) {
            var pages = scrollable && active.dots !== false ? Math.ceil(content.scrollWidth / content.clientWidth) : 0;
            if (dots.children.length !== pages) {
                dots.innerHTML = '';
                for (var p = 0; p < pages; p++) {
                    var dot = document.createElement('button');
                    dot.type = 'button';
                    dot.className = 'dot';
                    dot.setAttribute('aria-label', String(p + 1));
                    dot.dataset.page = String(p);
                    dots.appendChild(dot);
                }
            }
            var current = content.clientWidth ? Math.round(content.scrollLeft / content.clientWidth) : 0;
            for (var d = 0; d < dots.children.length; d++) {
                dots.children[d].classList.toggle('active', d === current);
            }
        }
    }

    function moveCarousel(el, direction) {
        var content = el.querySelector('.carousel-content');
        if (!content) {
            return;
        }
        var atEnd = content.scrollLeft + content.clientWidth >= content.scrollWidth - 1;
        var atStart = content.scrollLeft <= 0;
        var infinite = !state(el) || state(el).settings.infinite !== false;
        if (direction > 0 && atEnd) {
            if (infinite) content.scrollTo({ left: 0, behavior: 'smooth' });
            return;
        }
        if (direction < 0 && atStart) {
            if (infinite) content.scrollTo({ left: content.scrollWidth, behavior: 'smooth' });
            return;
        }
        content.scrollBy({ left: direction * content.clientWidth, behavior: 'smooth' });
    }

    function state(el) {
        return el.__mcCarousel;
    }

    window.carouselComponent = {
        initCarousel: function (element, settings) {
            if (!element || !element.querySelector) {
                return;
            }
            var first = !element.__mcCarousel;
            element.__mcCarousel = { settings: settings || {} };
            if (first) {
                element.addEventListener('click', function (e) {
                    var action = e.target.closest && e.target.closest('[data-action]');
                    var dot = e.target.closest && e.target.closest('.dots .dot');
                    if (action && element.contains(action)) {
                        moveCarousel(element, action.getAttribute('data-action') === 'previous' ? -1 : 1);
                    } else if (dot) {
                        var content = element.querySelector('.carousel-content');
                        if (content) {
                            content.scrollTo({ left: Number(dot.dataset.page) * content.clientWidth, behavior: 'smooth' });
                        }
                    }
                });
                var content = element.querySelector('.carousel-content');
                if (content) {
                    content.addEventListener('scroll', function () { layoutCarousel(element); }, { passive: true });
                }
                window.addEventListener('resize', function () {
                    if (element.isConnected) layoutCarousel(element);
                });
                var timer = setInterval(function () {
                    if (!element.isConnected) {
                        clearInterval(timer);
                        return;
                    }
                    var active = carouselSettings(state(element).settings);
                    if (active.autoplay && !element.matches(':hover')) {
                        moveCarousel(element, 1);
                    }
                }, Math.max(1000, (settings && settings.autoplaySpeed) || 4000));
            }
            layoutCarousel(element);
        }
    };

    /* ---------- infinite scrolling (002 InfiniteScrolling) ---------- */

    window.initializeInfinityScroll = function (element, dotnetRef) {
        var loading = false;
        var disposed = false;

        function top() {
            return element && element.getBoundingClientRect ? element.getBoundingClientRect().top + window.scrollY : 0;
        }

        function visible() {
            if (!element || !element.isConnected) return false;
            var rect = element.getBoundingClientRect();
            return rect.top < window.innerHeight + 200 && rect.bottom > -200;
        }

        function loadMore() {
            if (loading || disposed) {
                return;
            }
            loading = true;
            var before = top();
            callBack(dotnetRef, 'LoadMoreItems').then(function () {
                loading = false;
                // While new items keep the indicator in view, keep loading; stop once nothing was added.
                requestAnimationFrame(function () {
                    if (!disposed && visible() && top() !== before) {
                        loadMore();
                    }
                });
            });
        }

        var observer = null;
        if (element && 'IntersectionObserver' in window) {
            observer = new IntersectionObserver(function (entries) {
                if (entries.some(function (entry) { return entry.isIntersecting; })) {
                    loadMore();
                }
            }, { rootMargin: '200px' });
            observer.observe(element);
        }

        return {
            // The list was emptied: observing again reports the indicator if it is in view.
            clear: function () {
                if (observer && element) {
                    observer.unobserve(element);
                    observer.observe(element);
                }
            },
            dispose: function () {
                disposed = true;
                if (observer) {
                    observer.disconnect();
                }
            }
        };
    };
})();
