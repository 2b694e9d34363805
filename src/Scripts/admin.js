// Script hooks of the admin pages: the forms and the HTML the Manager_* controllers build.
function post(url, data) {
    return fetch(url, { method: 'POST', body: new URLSearchParams(data), credentials: 'same-origin' })
        .then(function (r) { return r.json(); });
}
function getJson(url) {
    return fetch(url, { credentials: 'same-origin' }).then(function (r) { return r.json(); });
}

// Manager_Danh_Muc: parent boxes for the chosen position (Laydm_theoloai)
var danhmucCha = document.getElementById('danhmuc_cha');
if (danhmucCha) {
    var loaiMenu = document.getElementById('select_loaimenu');
    var loadCha = function () {
        post('/Manager_Danh_Muc/Laydm_theoloai', { id_vitri: loaiMenu.value, id_menu_cap: danhmucCha.getAttribute('data-menu-cap') })
            .then(function (d) { danhmucCha.innerHTML = d.data; });
    };
    loaiMenu.addEventListener('change', loadCha);
    loadCha();
}

// Manager_Custom_Menu: parent menus of the chosen position (Laysubmenu_menu)
var subMenu = document.getElementById('select_vitrisubmenu');
if (subMenu) {
    var viTri = document.getElementById('select_loaimenu');
    var loadSub = function () {
        var keep = subMenu.getAttribute('data-selected') || subMenu.value;
        subMenu.removeAttribute('data-selected');
        getJson('/Manager_Custom_Menu/Laysubmenu_menu?Id=' + viTri.value).then(function (list) {
            subMenu.innerHTML = '';
            subMenu.add(new Option('-- Chọn sub menu --', '0'));
            list.forEach(function (o) { subMenu.add(new Option(o.Text, o.Value)); });
            subMenu.value = keep;
            if (subMenu.value === '') subMenu.value = '0';
        });
    };
    viTri.addEventListener('change', loadSub);
    loadSub();
}

// List pages: search replaces the table ({table} or {DataResponse})
var searchButton = document.getElementById('search_button');
if (searchButton) {
    searchButton.addEventListener('click', function () {
        post(searchButton.getAttribute('data-url'), { title: document.getElementById('search_title').value })
            .then(function (d) { document.getElementById('list_table').innerHTML = d.table !== undefined ? d.table : d.DataResponse; });
    });
}

// Related products (Manager_Tin_Tuc and Manager_San_Pham edit pages)
var splq = document.getElementById('splq');
function showSplq(d) {
    document.getElementById('splq_rows').innerHTML = d.DataResponse !== undefined ? d.DataResponse : d.Result;
}
if (splq) {
    var splqUrl = '/' + splq.getAttribute('data-controller') + '/';
    var splqSelect = document.getElementById('splq_select');
    getJson(splqUrl + 'List_Sanpham').then(function (list) {
        list.forEach(function (o) { splqSelect.add(new Option(o.Text, o.Value)); });
    });
    document.getElementById('splq_add').addEventListener('click', function () {
        post(splqUrl + 'Add_SanPham_LienQuan', { ID: splq.getAttribute('data-id'), IDSPLQ: splqSelect.value }).then(showSplq);
    });
}

document.addEventListener('change', function (e) {
    var t = e.target;
    // one parent category at most: Manager_Danh_Muc joins the checked values into one number
    if (t.checked && t.matches('.tree_menucombobox .select_item')) {
        document.querySelectorAll('.tree_menucombobox .select_item').forEach(function (b) { if (b !== t) b.checked = false; });
    }
    if (t.id === 'select_all') {
        t.form.querySelectorAll('.select_item').forEach(function (b) { b.checked = t.checked; });
    }
});

document.addEventListener('click', function (e) {
    var a = e.target.closest('a.gallery-delete');
    if (a) {
        e.preventDefault();
        post(a.closest('[data-gallery-delete]').getAttribute('data-gallery-delete'), { id: a.id })
            .then(function () { location.reload(); });
    }
    a = e.target.closest('a.button_delete');
    if (a) {
        post('/Manager_San_Pham/Delete_Color?id=' + a.getAttribute('data-id'), {})
            .then(function () { location.reload(); });
    }
    a = e.target.closest('a.splq-delete');
    if (a) {
        e.preventDefault();
        post('/' + splq.getAttribute('data-controller') + '/Delete_SanPham_LienQuan', { id: a.getAttribute('data-id') }).then(showSplq);
    }
});

// Album uploads: send the file, say so if it was refused, then go back to the edit page
document.querySelectorAll('form[data-back]').forEach(function (f) {
    f.addEventListener('submit', function (e) {
        e.preventDefault();
        fetch(f.action, { method: 'POST', body: new FormData(f), credentials: 'same-origin' })
            .then(function (r) {
                if (!r.ok) alert('Không tải lên được (chỉ nhận file ảnh)');
                location.href = f.getAttribute('data-back');
            });
    });
});
